/*
 * Gathers what a camera component panel shares: the camera tool, its view model and control, a
 * previewer, the component's name and ID, and a feature list. Only ComponentName raises change
 * notification; the rest are plain properties. The constructor sets the tool, view model and
 * control, leaving Previewer, ComponentID and FeaturesList at their defaults until assigned.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using BraviLio.Common.WPF.Core;
using BraviLio.Camera;
using BraviLio.Tool.UI.View;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class BaseCameraComponentPanelViewModel : ObservableObject
    {
        protected CameraSourceTool _cameraTool;

        public CameraSourceTool CameraTool
        {
            get { return _cameraTool; }
            set { _cameraTool = value; }
        }

        
        public CameraSourceToolViewModel CameraViewModel { get; set; }
        public CameraSourceToolControl CameraViewControl { get; set; }
        public CameraComponentPreviewControl Previewer { get; set; }

        public string ComponentName { get => GetProperty<string>(); set => SetProperty(value); }

        public En_DEVICE_COMPONENT ComponentID { get; set; }


        protected List<FeatureInfo> _featuresList;
        public List<FeatureInfo> FeaturesList
        {
            get { return _featuresList; }
            set { _featuresList = value; }
        }

        public BaseCameraComponentPanelViewModel(CameraSourceTool tool, CameraSourceToolViewModel viewModel, CameraSourceToolControl viewControl)
        {

            CameraTool = tool;
            CameraViewModel = viewModel;
            CameraViewControl = viewControl;
        }

    }
}
