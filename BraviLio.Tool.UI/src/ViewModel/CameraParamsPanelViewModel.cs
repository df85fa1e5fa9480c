/*
 * Plain bindable state for the camera parameter panel: a device component view model plus five
 * visibility flags, one for each component panel. Each property only stores and returns its value
 * through the base class, and no setter here touches any other property.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 相机参数面板：设备组件的视图模型，以及各组件（深度、彩色、左右红外、激光）面板是否显示
    /// </summary>
    public class CameraParamsPanelViewModel : ObservableObject
    {
        public DeviceComponentPanelViewModel DeviceViewModel
        {
            get => GetProperty<DeviceComponentPanelViewModel>();
            set => SetProperty(value);
        }

        public bool DepthVisible
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public bool ColorVisible
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public bool IRLeftVisible
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public bool IRRightVisible
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public bool LaserVisible
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }
    }
}
