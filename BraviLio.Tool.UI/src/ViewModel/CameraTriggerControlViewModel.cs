/*
 * View models for two camera panels. The first maps three nullable-bool selectors onto the camera
 * tool's configured trigger option and refuses changes while the trigger is open and the camera is
 * grabbing. The second maps the RGB/depth alignment choice onto the tool's configuration and onto
 * the enabled state and name of the camera view model's RGB_Depth_Model.
 */
using System.Collections.ObjectModel;
using System.Windows;
using BraviLio.Camera;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CameraTriggerControlViewModel : FeatureViewModel
    {
        public bool TriggerOpened
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        public bool TriggerOptionEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }
        public bool SoftSingleEnabled
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// Backing field; the setter also writes the value into CameraTool.ConfigureInfo, so the
        /// configuration follows every selection.
        /// </summary>
        private EnTriggerOption triggerOption;

        public EnTriggerOption TriggerOption
        {
            get => triggerOption;
            set
            {
                CameraTool.ConfigureInfo.TriggerOption = triggerOption = value;
                // Single software trigger controls are enabled only when trigger mode is ON and
                // the option is softTimer_single; with mode OFF and softTimer_single the result is
                // still false.
                SoftSingleEnabled = CameraTool.ConfigureInfo.TriggerMode == En_TRIGGER_MODE.TRIGGER_MODE_ON &&
                                    triggerOption == EnTriggerOption.softTimer_single;
            }
        }

        public bool? TriggerHardwareEnable
        {
            get => GetProperty<bool>();
            set
            {
                // Only selecting hardware is guarded; clearing it is always stored.
                if (value == true)
                {
                    // While the trigger is open and grabbing, the change is refused after a
                    // message, and the stored value stays as it was.
                    if (TriggerOpened && CameraTool?.CameraContext.CurrentState == EnCameraState.Grabing)
                    {
                        MessageBox.Show(LanguageManage.GetString("CameraSourceControl_Tips1"));
                        return;
                    }
                    TriggerOption = EnTriggerOption.Hardware;
                    SetProperty(value);
                }
                else
                {
                    SetProperty(value);
                }
            }
        }

        public bool? TriggerSoftContinueEnable
        {
            get => GetProperty<bool>();
            set
            {
                // Unlike the hardware setter, both selecting and clearing are refused while
                // grabbing.
                if (TriggerOpened && CameraTool?.CameraContext.CurrentState == EnCameraState.Grabing)
                {
                    MessageBox.Show(LanguageManage.GetString("CameraSourceControl_Tips1"));
                    return;
                }
                if (value == true)
                {
                    TriggerOption = EnTriggerOption.SoftTimer;
                    SetProperty(value);
                }
                else
                {
                    SetProperty(value);
                }
            }
        }

        public bool? TriggerSoftSingleEnable
        {
            get => GetProperty<bool>();
            set
            {
                if (TriggerOpened && CameraTool?.CameraContext.CurrentState == EnCameraState.Grabing)
                {
                    MessageBox.Show(LanguageManage.GetString("CameraSourceControl_Tips1"));
                    return;
                }
                if (value == true)
                {
                    TriggerOption = EnTriggerOption.softTimer_single;
                    SetProperty(value);
                }
                else
                {
                    // Clearing single-shot mode disables its controls directly and leaves
                    // TriggerOption unchanged.
                    SoftSingleEnabled = false;
                    SetProperty(value);
                }
            }
        }
        public ObservableCollection<CbxObsData> ComBoxList { get; set; } = new ObservableCollection<CbxObsData>();

        public CameraTriggerControlViewModel()
        {
            // Two trigger modes are offered, off and on, each labelled with a localized string.
            ComBoxList.Add(new CbxObsData(LanguageManage.GetString("Common_Trigger_Off"), En_TRIGGER_MODE.TRIGGER_MODE_OFF));
            ComBoxList.Add(new CbxObsData(LanguageManage.GetString("Common_Trigger_Slave"), En_TRIGGER_MODE.TRIGGER_MODE_ON));
        }
    }


    /// <summary>
    /// Both the tool and its view model must be set before RegistrationType is assigned, because
    /// that setter writes through both of them.
    /// </summary>
    public class Camera_RGB_DepthPanel_ViewModel : ObservableObject
    {
        private CameraSourceTool _cameraTool;
        private CameraSourceToolViewModel _cmaeraViewModel;

        public EnRGBDepthAlignOutputType RegistrationType
        {
            get => GetProperty<EnRGBDepthAlignOutputType>();
            set
            {
                _cameraTool.ConfigureInfo.RGB_Depth_AlignOutputType = value;
                // The RGB/depth component stays enabled for every output type except
                // SyncTransform; its name changes only for the two alignment types, and any other
                // value keeps the previous name.
                _cmaeraViewModel.RGB_Depth_Model.Enabled = value != EnRGBDepthAlignOutputType.SyncTransform;
                switch (value)
                {
                    case EnRGBDepthAlignOutputType.DepthAlignmentToRGB:
                        _cmaeraViewModel.RGB_Depth_Model.CompName = LanguageManage.GetString("CameraSourceControl_RGB2Depth1");
                        break;
                    case EnRGBDepthAlignOutputType.RGBAlignmentToDepth:
                        _cmaeraViewModel.RGB_Depth_Model.CompName = LanguageManage.GetString("CameraSourceControl_RGB2Depth2");
                        break;
                }
                SetProperty(value);
            }
        }
        public Camera_RGB_DepthPanel_ViewModel(CameraSourceTool tool, CameraSourceToolViewModel vmodel)
        {
            _cameraTool = tool;
            _cmaeraViewModel = vmodel;
            // Writing the configured value back through the setter brings the component's enabled
            // state and name in line with the stored configuration at construction.
            RegistrationType = tool.ConfigureInfo.RGB_Depth_AlignOutputType;

        }

    }
}
