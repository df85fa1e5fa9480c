/*
 * Wraps a camera device component's parameter controls in an expander that starts open and whose
 * header shows the component name. The inner stack panel becomes RootPanel, the container for the
 * parameter content.
 */
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 相机设备组件的参数面板：标题为组件名，内容为设备参数控件
    /// </summary>
    public class DeviceComponentPanelControl : BaseCameraComponentControl
    {
        public DeviceComponentPanelControl(DeviceComponentPanelViewModel model) : base(model)
        {
            var mainStackPanel = new StackPanel();
            var expander = new Expander { Content = mainStackPanel, IsExpanded = true };
            // The binding has no source, so the header looks up ComponentName on the control's
            // DataContext.
            expander.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(model.ComponentName)));
            Content = expander;
            RootPanel = mainStackPanel;
        }

        /// <summary>
        /// 所属的相机工具界面
        /// </summary>
        public CameraSourceToolControl CameraSourcControl { get; set; }
    }
}
