namespace BraviLio.Core
{
    /// <summary>
    /// 彩色与深度图配准的输出方式（以 int 传给原生 Camera_GetRGBandDepthPreviewImage）
    /// </summary>
    public enum EnRGBDepthAlignOutputType
    {
        /// <summary>
        /// 不配准，原始图像
        /// </summary>
        Raw = 0,
        /// <summary>
        /// 深度图对齐到彩色图
        /// </summary>
        DepthAlignmentToRGB = 1,
        /// <summary>
        /// 彩色图对齐到深度图
        /// </summary>
        RGBAlignmentToDepth = 2,
        /// <summary>
        /// 两种对齐都输出
        /// </summary>
        Both = 3,
        /// <summary>
        /// 同步变换
        /// </summary>
        SyncTransform = 4,
    }
}
