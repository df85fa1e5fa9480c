using System.Runtime.CompilerServices;
using BraviLio.Common.WPF.Core;
using BraviLio.Internal;

namespace BraviLio.Tool.UI
{
    public class CameraInfoModel : ObservableObject
    {
        /// <summary>
        /// 카메라 아이디
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 카메라 정보
        /// </summary>
        public VisionDeviceBaseInfo Data { get; set; }
    }
}
