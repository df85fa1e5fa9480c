/*
 * Edits the camera tool's time-domain filter. The constructor seeds Enabled and FrameCount from
 * the tool's stored configuration. Each setter writes that configuration first and then sends it
 * to the camera, if one is connected.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 时域滤波参数：帧数写入相机工具的配置，开启时同时写入相机
    /// </summary>
    public class CameraFeatureTimeDFViewModel : FeatureViewModel
    {
        public CameraFeatureTimeDFViewModel(CameraSourceTool camTool)
        {
            CameraTool = camTool;

            // These assignments go through the setters, so construction already sends the filter
            // to a connected camera. Enabled is set first because FrameCount's setter reads it.
            Enabled = CameraTool.ConfigureInfo.TimeDF_Data.Enabled;
            FrameCount = CameraTool.ConfigureInfo.TimeDF_Data.FrameCount;
        }

        public bool Enabled
        {
            get => GetProperty<bool>();
            set
            {
                CameraTool.ConfigureInfo.TimeDF_Data.Enabled = value;

                // The whole filter data goes to the camera, including the current frame count,
                // both when turning the filter on and when turning it off.
                CameraTool.CameraContext?.Camera?.SetTimeDomainFilter(CameraTool.ConfigureInfo.TimeDF_Data);

                SetProperty(value);
            }
        }

        public int FrameCount
        {
            get => GetProperty<int>();
            set
            {
                CameraTool.ConfigureInfo.TimeDF_Data.FrameCount = value;

                // While the filter is off, a new frame count only lands in the configuration and
                // reaches the camera the next time Enabled is set.
                if (Enabled)
                {
                    CameraTool.CameraContext?.Camera?.SetTimeDomainFilter(CameraTool.ConfigureInfo.TimeDF_Data);
                }

                SetProperty(value);
            }
        }
    }
}
