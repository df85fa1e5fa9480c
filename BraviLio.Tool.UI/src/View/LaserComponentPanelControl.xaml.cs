/*
 * Code-behind for a camera-component panel. It passes its view model to the base control and gives
 * the base its main stack panel as RootPanel.
 */
using System.Windows;
using System.Windows.Controls;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// LaserComponentPanelControl.xaml 的交互逻辑
    /// </summary>
    public partial class LaserComponentPanelControl : BaseCameraComponentControl
    {
        public LaserComponentPanelControl(BaseCameraComponentPanelViewModel model) : base(model)
        {
            InitializeComponent();
            // MainStackPanel exists only after InitializeComponent, so it is assigned here.
            RootPanel = MainStackPanel;
        }
    }
}
