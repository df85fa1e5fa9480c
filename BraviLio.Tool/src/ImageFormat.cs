namespace BraviLio.Tool;

/// <summary>
/// 图像格式码(与 VisionImage.ImageFormat() 比较).
/// </summary>
public static class ImageFormat
{
    /// <summary>
    /// 8位单通道图像.
    /// </summary>
    public const int Byte = 0;
}
