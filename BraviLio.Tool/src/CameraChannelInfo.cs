using System;

namespace BraviLio.Tool {
    /// <summary>
    /// 相机通道信息小类
    /// </summary>
    [Serializable]
    public class CameraChannelInfo {
        public string CameraSN;

        public BraviLio.Camera.En_DEVICE_COMPONENT Channel;

        public CameraSourceTool CameraTool;

        /// <summary>
        /// 根据相机SN 与 通道 构造
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="channel"></param>
        public CameraChannelInfo(string sn, BraviLio.Camera.En_DEVICE_COMPONENT channel) {
            CameraSN = sn;
            Channel = channel;
        }
    }
}
