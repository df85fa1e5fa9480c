/*
 * Declares the camera's numeric vocabulary: negative event codes, device components with one bit
 * each so they can be OR-combined, and lifecycle states. Many names are aliases that hold the same
 * value, so comparisons treat them as equal and ToString may return any one of them.
 */
namespace BraviLio.Camera
{
    public enum En_EVENT_LIST
    {
        /// <summary>
        /// Event codes are negative, counting down from -2001.
        /// </summary>
        TY_EVENT_DEVICE_OFFLINE = -2001,
        TY_EVENT_LICENSE_ERROR = -2002,
        TY_EVENT_FW_INIT_ERROR = -2003,
    };

    /// <summary>
    /// The enum is backed by uint so that the device bit 0x80000000 fits without a sign.
    /// </summary>
    public enum En_DEVICE_COMPONENT : uint
    {
        TY_COMPONENT_DEVICE = 0x80000000,     ///< Device component  
        TY_COMPONENT_DEPTH_CAM = 0x00010000,     ///< Depth camera  
        TY_COMPONENT_IR_CAM_LEFT = 0x00040000,     ///< Left ir camera  
        TY_COMPONENT_IR_CAM_RIGHT = 0x00080000,     ///< Right ir camera  
        TY_COMPONENT_RGB_CAM_LEFT = 0x00100000,     ///< Left color camera  
        TY_COMPONENT_RGB_CAM_RIGHT = 0x00200000,     ///< Right color camera  
        TY_COMPONENT_LASER = 0x00400000,     ///< Laser  
        TY_COMPONENT_IMU = 0x00800000,     ///< Imu
        TY_COMPONENT_BRIGHT_HISTO = 0x01000000,     ///< Bright histogram
        TY_COMPONENT_STORAGE = 0x02000000,     ///< Flash storage

        /// <summary>
        /// 0x03000000 sets exactly the bright-histogram bit 0x01000000 and the storage bit
        /// 0x02000000, so a flag test cannot tell this value apart from those two combined.
        /// </summary>
        Custom_RGB_Depth = 0x03000000,
        TY_COMPONENT_RGB_CAM = TY_COMPONENT_RGB_CAM_LEFT,      ///< RGB camera may be left or right camera. Deprecated, use TY_COMPONENT_RGB_CAM_LEFT instead

        Custom_PointCloud = 0x09000000,

        /// 未定义的组件
        UnDefine = 0,

        // 同一组件的其他写法
        COMPONENT_DEPTH = TY_COMPONENT_DEPTH_CAM, Depth = TY_COMPONENT_DEPTH_CAM,
        COMPONENT_COLOR = TY_COMPONENT_RGB_CAM_LEFT, Color = TY_COMPONENT_RGB_CAM_LEFT, COLOR = TY_COMPONENT_RGB_CAM_LEFT,
        COMPONENT_IR_LEFT = TY_COMPONENT_IR_CAM_LEFT, IR_Left = TY_COMPONENT_IR_CAM_LEFT,
        COMPONENT_IR_RIGHT = TY_COMPONENT_IR_CAM_RIGHT, IR_Right = TY_COMPONENT_IR_CAM_RIGHT,
        COMPONENT_LASER = TY_COMPONENT_LASER,
        Raw = Custom_RGB_Depth,
        PCLPeekLeft = Custom_PointCloud, PCLPeekHigherLeft = Custom_PointCloud,
    };

    /// <summary>
    /// 相机的几种状态
    /// </summary>
    public enum EnCameraState
    {
        /// <summary>
        /// Closed is 0, so an unassigned state field reads as Closed.
        /// </summary>
        Closed = 0, Opening = 1, OpenFailed = 2, Opened = 3, Configured = 4,
        CaptureStarted = 5, CaptureStoped = 6,

        // 同一状态的其他写法
        CLOSED = Closed, Init = Closed,
        Configed = Configured,
        StartCaptured = CaptureStarted, Fetching = CaptureStarted, Grabing = CaptureStarted,
        Capturing = CaptureStarted, Streaming = CaptureStarted,
        Stopped = CaptureStoped
    }
}
