namespace BraviLio.Camera
{
    public enum En_FEATURE_TYPE
    {
       
        TY_FEATURE_INT = 0x1000,
        TY_FEATURE_FLOAT = 0x2000,
        TY_FEATURE_ENUM = 0x3000,
        TY_FEATURE_BOOL = 0x4000,
        TY_FEATURE_STRING = 0x5000,
        TY_FEATURE_BYTEARRAY = 0x6000,
        TY_FEATURE_STRUCT = 0x7000,
        TY_FEATURE_Custom = 0x9000,

        // 同一类型的其他写法
        FEATURE_TYPE_INT = TY_FEATURE_INT,
        FEATURE_TYPE_FLOAT = TY_FEATURE_FLOAT,
        FEATURE_TYPE_ENUM = TY_FEATURE_ENUM,
        FEATURE_TYPE_BOOL = TY_FEATURE_BOOL,
        FEATURE_TYPE_ARRAY = TY_FEATURE_BYTEARRAY,
        FEATURE_TYPE_CMD = TY_FEATURE_STRUCT,
        FEATURE_TYPE_CUSTOM = TY_FEATURE_Custom
    }

   
    public enum En_FEATURE_ID
    {
        
        //----------------Device information-------------------------
        //!< Camera intrinsic parameters fx, fy, cx, cy, model etc, @see TY_CAMERA_INTRINSIC. This information is not reliable before @ref TYCameraIntrinsic is called because of rectification.
        TY_STRUCT_CAM_INTRINSIC = 0x7000,
        TY_STRUCT_EXTRINSIC_TO_DEPTH = 0x7001,
        TY_STRUCT_EXTRINSIC_TO_IR_LEFT = 0x7002,
        TY_STRUCT_CAM_DISTORTION = 0x7006,
        TY_STRUCT_CAM_CALIB_DATA = 0x7007,
        TY_BYTEARRAY_CUSTOM_BLOCK = 0x600A,
        TY_BYTEARRAY_ISP_BLOCK = 0x600B,

        //----------------Network Configuration----------------------
        //!< Persistent IP address, @see TY_NETWORK_SETTING
        TY_INT_PERSISTENT_IP = 0x1010,
        //!< Persistent subnet mask, @see TY_NETWORK_SETTING
        TY_INT_PERSISTENT_SUBMASK = 0x1011,
        //!< Persistent gateway, @see TY_NETWORK_SETTING
        TY_INT_PERSISTENT_GATEWAY = 0x1012,
        //!< control resend feature, @ref TY_NETWORK_SETTING
        TY_BOOL_GVSP_RESEND = 0x4013,
        //!< package interval (microseconds) of streaming data between two device
        TY_INT_PACKET_DELAY = 0x1014,
        //!< the acceptable percent of boardcast stream data loss,if loss percent > 100-ACC_PCT,device will be reconnected.
        TY_INT_ACCEPTABLE_PERCENT = 0x1015,
        //!< the ntp server ip server,@ref TY_NETWORK_SETTING
        TY_INT_NTP_SERVER_IP = 0x1016,
        //!< package size, @ref TY_NETWORK_SETTING
        TY_INT_PACKET_SIZE = 0x1017,
        TY_STRUCT_CAM_STATISTICS = 0x70FF,

        //!< Device max width
        TY_INT_WIDTH_MAX = 0x1100,
        //!< Device max height
        TY_INT_HEIGHT_MAX = 0x1101,
        //!< Device X offset indicating left-top-cornor position of sensor working region
        TY_INT_OFFSET_X = 0x1102,
        //!< Device Y offset indicating left-top-cornor position of sensor working region
        TY_INT_OFFSET_Y = 0x1103,
        //!< Device current width which mean it can work in lower resolution
        TY_INT_WIDTH = 0x1104,
        //!< Device current height
        TY_INT_HEIGHT = 0x1105,
        TY_ENUM_IMAGE_MODE = 0x3109,
        TY_FLOAT_SCALE_UNIT = 0x210A,
        TY_ENUM_TRIGGER_POL = 0x3201,
        TY_INT_FRAME_PER_TRIGGER = 0x1202,
        TY_STRUCT_TRIGGER_PARAM = 0x7523,
        TY_STRUCT_TRIGGER_PARAM_EX = 0x7525,
        TY_STRUCT_TRIGGER_TIMER_LIST = 0x7526,
        TY_STRUCT_TRIGGER_TIMER_PERIOD = 0x7527,
        TY_BOOL_KEEP_ALIVE_ONOFF = 0x4203,
        TY_INT_KEEP_ALIVE_TIMEOUT = 0x1204,
        TY_BOOL_CMOS_SYNC = 0x4205,
        TY_INT_TRIGGER_DELAY_US = 0x1206,
        TY_BOOL_TRIGGER_OUT_IO = 0x4207,
        TY_INT_TRIGGER_DURATION_US = 0x1208,
        TY_ENUM_STREAM_ASYNC = 0x3209,
        TY_INT_CAPTURE_TIME_US = 0x1210,
        TY_ENUM_TIME_SYNC_TYPE = 0x3211,
        TY_BOOL_TIME_SYNC_READY = 0x4212,
        TY_BOOL_FLASHLIGHT = 0x4213,
        TY_INT_FLASHLIGHT_INTENSITY = 0x1214,
        TY_STRUCT_DO0_WORKMODE = 0x7215,
        TY_STRUCT_DI0_WORKMODE = 0x7216,
        TY_STRUCT_DO1_WORKMODE = 0x7217,
        TY_STRUCT_DI1_WORKMODE = 0x7218,
        TY_STRUCT_DO2_WORKMODE = 0x7219,
        TY_STRUCT_DI2_WORKMODE = 0x7220,
        //----------------Image Control---------------------------------
        //!< Auto exposure control
        TY_BOOL_AUTO_EXPOSURE = 0x4300,
        //!< Exposure time
        TY_INT_EXPOSURE_TIME = 0x1301,
        //!< Auto gain control
        TY_BOOL_AUTO_GAIN = 0x4302,
        //!< Gain
        TY_INT_GAIN = 0x1303,
        //!< Auto white balance
        TY_BOOL_AUTO_AWB = 0x4304,
        //!< ROI area of auto exposure
        TY_STRUCT_AEC_ROI = 0x7305,
        //!< laser brightness
        TY_INT_LASER_POWER = 0x1500,
        //!< laser auto control
        TY_BOOL_LASER_AUTO_CTRL = 0x4501,
        //!< disable distortion in image,might affect the intrinsic
        TY_BOOL_UNDISTORTION = 0x4510,
        //!< image bright histogram output
        TY_BOOL_BRIGHTNESS_HISTOGRAM = 0x4511,
        //!< depth quality enhance
        TY_BOOL_DEPTH_POSTPROC = 0x4512,
        TY_INT_R_GAIN = 0x1520,
        TY_INT_G_GAIN = 0x1521,
        TY_INT_B_GAIN = 0x1522,
        TY_INT_ANALOG_GAIN = 0x1524,
        TY_BOOL_HDR = 0x4525,
        TY_BYTEARRAY_HDR_PARAMETER = 0x6526,

        //----------------IMU---------------------------------
        TY_BOOL_IMU_DATA_ONOFF = 0x4600,
        TY_STRUCT_IMU_ACC_BIAS = 0x7601,
        TY_STRUCT_IMU_ACC_MISALIGNMENT = 0x7602,
        TY_STRUCT_IMU_ACC_SCALE = 0x7603,
        TY_STRUCT_IMU_GYRO_BIAS = 0x7604,
        TY_STRUCT_IMU_GYRO_MISALIGNMENT = 0x7605,
        TY_STRUCT_IMU_GYRO_SCALE = 0x7606,
        TY_STRUCT_IMU_CAM_TO_IMU = 0x7607,
        TY_ENUM_IMU_FPS = 0x3608,
        TY_ENUM_DEPTH_QUALITY = 0x3900,
        TY_INT_FILTER_THRESHOLD = 0x1901,
        TY_INT_TOF_CHANNEL = 0x1902,
    }

    public enum En_PIXEL_BITS_LIST
    {
        TY_PIXEL_8BIT  = 0x10000000,
        TY_PIXEL_16BIT = 0x20000000,
        TY_PIXEL_24BIT = 0x30000000,
        TY_PIXEL_32BIT = 0x40000000
    }
    public enum En_PIXEL_FORMAT_LIST
    {
        UNDEFINED = 0,

        MONO = 0x10000000,

        BAYER8GB = 0x11000000,
        BAYER8BG = 0x12000000,
        BAYER8GR = 0x13000000,
        BAYER8RG = 0x14000000,

        /** @name Depth Pixels
         */
        /*@{*/
        DEPTH16 = 0x20000000,

        /*@}*/

        YVYU  = 0x21000000,
        YUYV  = 0x22000000,
        MONO16= 0x23000000,

        RGB  = 0x30000000,
        BGR  = 0x31000000,

        JPEG = 0x32000000,
        MJPG = 0x33000000,
    };
}
