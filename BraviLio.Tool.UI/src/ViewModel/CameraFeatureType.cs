/*
 * Named FeatureType flags: DEVICE, INT and FLOAT each use a different single bit.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// FeatureInfo.FeatureType 的取值：高位为数值类型（同 En_FEATURE_TYPE），低位为所属组件
    /// </summary>
    public static class CameraFeatureType
    {
        public const int DEVICE = 1;
        public const int INT = 0x1000;
        public const int FLOAT = 0x2000;
    }
}
