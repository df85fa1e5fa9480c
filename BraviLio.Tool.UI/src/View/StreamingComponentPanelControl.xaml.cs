/*
 * Panel view for a camera streaming component: after loading its XAML it gives FeaturesStackPanel
 * to the base class as RootPanel.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// StreamingComponentControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StreamingComponentPanelControl : BaseCameraComponentControl
    {
        public StreamingComponentPanelControl(BaseCameraComponentPanelViewModel model) : base(model)
        {
            InitializeComponent();
            RootPanel = FeaturesStackPanel;
        }
    }
}
