/*
 * Declares the camera return-code and device-status enums, whose only named members are zero,
 * followed by uint-backed enums that give the feature IDs for individual device components.
 */
namespace BraviLio.Camera
{
    /// <summary>
    /// 相机接口的返回码
    /// </summary>
    public enum En_CAMERA_STATUS
    {
        /// <summary>
        /// This is the only named code, so casting any non-zero camera return value to this enum
        /// gives an unnamed member.
        /// </summary>
        CAM_ERR_SUCCESS = 0,
    }

    /// <summary>
    /// 设备状态
    /// </summary>
    public enum En_DEVICE_STATUS_TYPE
    {
        /// <summary>
        /// As with the return codes, only the zero OK state has a name, so any other status value
        /// casts to an unnamed member.
        /// </summary>
        DEVICE_STATUS_OK = 0,
    }

    // 各组件的特性 ID：名称中的数字即 ID（十六进制），自定义特性从 BASE 之后依次编号

    public enum En_DEVICE_COMPONENT_47_Features : uint
    {
        COMPONENT4700_TEMPERATURE_CONTROL = 0x4700,
    }

    public enum En_DEVICE_COMPONENT_51_Features : uint
    {
        COMPONENT5100_AEC_ROI = 0x5100,
    }

    public enum En_DEVICE_COMPONENT_53_Features : uint
    {
        COMPONENT5300_BASE = 0x5300,
        /// <summary>
        /// Each custom feature is one above the previous one, counting up from BASE at 0x5300, so
        /// COLOR_ISP_ENABLE is 0x5301 and TIME_DF is 0x5305.
        /// </summary>
        COMPONENT5300_COLOR_ISP_ENABLE = 0x5301,
        COMPONENT5300_UNDISTORT_ENABLE = 0x5302,
        COMPONENT5300_FILL_HOLE = 0x5303,
        COMPONENT5300_REMOVE_OUTLIER = 0x5304,
        COMPONENT5300_TIME_DF = 0x5305,
    }

    public enum En_DEVICE_COMPONENT_65_Features : uint
    {
        DEPTH_DATA = 0x6500,
    }

    public enum En_DEVICE_COMPONENT_114_Features : uint
    {
        COMPONENT114_BASE_TEMPERATURE = 0x11400,
    }

    public enum En_DEVICE_COMPONENT_115_Features : uint
    {
        COMPONENT11400_TEMPERATURE = 0x11500,
    }

    public enum En_DEVICE_COMPONENT_116_Features : uint
    {
        COMPONENT116_BOARD_TEMPERATURE = 0x11600,
    }

    public enum En_DEVICE_COMPONENT_154_Features : uint
    {
        COMPONENT5400_HDR_TIM = 0x5400,
    }
}
