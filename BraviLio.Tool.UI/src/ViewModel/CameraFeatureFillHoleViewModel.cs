/*
 * Edits a camera's fill-hole filter. Each setting is stored in the tool's
 * ConfigureInfo.FillHole_Data, and the whole data block is sent to the camera through SetFillHole.
 * Toggling Enabled always sends it, while size changes are sent only while the filter is enabled.
 * SetRoi resends the stored data when enabled.
 */
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Camera;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Tool.UI.Components;
    using BraviLio.Tool.UI.View;

    public class CameraFeatureFillHoleViewModel : FeatureViewModel
    {
        public RoutedCommand AddCommand
        {
            get => GetProperty<RoutedCommand>();
            set
            {
                SetProperty(value);
            }
        }
        public RoutedCommand SubCommand
        {
            get => GetProperty<RoutedCommand>();
            set
            {
                SetProperty(value);
            }
        }
        public bool Enabled
        {
            get => GetProperty<bool>();
            set
            {
                // The configuration is updated and sent before SetProperty, so the camera receives
                // the flag even when the value has not changed.
                CameraTool.ConfigureInfo.FillHole_Data.Enabled = value;

                CameraTool.CameraContext.Camera.SetFillHole(CameraTool.ConfigureInfo.FillHole_Data);

                SetProperty(value);
            }
        }
        public int KSize
        {
            get => GetProperty<int>();
            set
            {
                CameraTool.ConfigureInfo.FillHole_Data.KSize = value;

                // Enabled here is the value already stored, so a size change while disabled is
                // only kept in the configuration until the filter is enabled.
                if (Enabled)
                {
                    CameraTool.CameraContext.Camera.SetFillHole(CameraTool.ConfigureInfo.FillHole_Data);
                }

                SetProperty(value);
            }
        }
        public int HSize
        {
            get => GetProperty<int>();
            set
            {
                CameraTool.ConfigureInfo.FillHole_Data.HSize = value;
                
                if (Enabled)
                {
                    CameraTool.CameraContext.Camera.SetFillHole(CameraTool.ConfigureInfo.FillHole_Data);
                }

                SetProperty(value);
            }
        }
        public RectangleControl_4Points RectControl { get; set; }
        public CameraFeatureFillHoleViewModel(CameraSourceTool camTool)
        {
            // CameraTool must be set first because every setter below writes into its
            // configuration.
            CameraTool = camTool;

            // Enabled is loaded before the sizes so their setters see it. When it is true, the
            // constructor sends the fill-hole data to the camera three times.
            Enabled = CameraTool.ConfigureInfo.FillHole_Data.Enabled;
            KSize = CameraTool.ConfigureInfo.FillHole_Data.KSize;
            HSize = CameraTool.ConfigureInfo.FillHole_Data.HSize;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }
        public void SetRoi()
        {
            if (Enabled)
            {
                CameraTool.CameraContext.Camera.SetFillHole(CameraTool.ConfigureInfo.FillHole_Data);
            }
        }
    }
}
