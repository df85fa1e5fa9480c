/*
 * Edits a camera's outlier-removal filter through the tool's ConfigureInfo.RemoveOutlier_Data.
 * Toggling Enabled always sends the data to the camera with SetRemoveOutlier, while SpkSize is
 * sent only while the filter is enabled. The constructor loads Enabled before SpkSize, so an
 * enabled filter sends the data twice during construction.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Camera;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Tool.UI.Components;
    using BraviLio.Tool.UI.View;

    public class CameraFeatureRemoveOutlierViewModel : FeatureViewModel
    {
        public bool Enabled
        {
            get => GetProperty<bool>();
            set
            {
                CameraTool.ConfigureInfo.RemoveOutlier_Data.Enabled = value;

                // Sent before SetProperty, so the camera receives the flag even when it has not
                // changed.
                CameraTool.CameraContext.Camera.SetRemoveOutlier(CameraTool.ConfigureInfo.RemoveOutlier_Data);

                SetProperty(value);
            }
        }
        public int SpkSize
        {
            get => GetProperty<int>();
            set
            {
                CameraTool.ConfigureInfo.RemoveOutlier_Data.SpkSize = value;

                // Enabled is the stored value; while disabled, the size waits in the configuration
                // until the next enable.
                if (Enabled)
                {
                    CameraTool.CameraContext.Camera.SetRemoveOutlier(CameraTool.ConfigureInfo.RemoveOutlier_Data);
                }

                SetProperty( value);
            }
        }


        public CameraFeatureRemoveOutlierViewModel(CameraSourceTool camTool)
        {
            CameraTool = camTool;

            Enabled = CameraTool.ConfigureInfo.RemoveOutlier_Data.Enabled;
            SpkSize = CameraTool.ConfigureInfo.RemoveOutlier_Data.SpkSize;
        }
    }
}
