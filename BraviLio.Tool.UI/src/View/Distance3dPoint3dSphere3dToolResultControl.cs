/*
 * Shows a 3D point-to-sphere distance as text only. The constructor places one TextBlock in
 * InfoPanel, UpdateResultInfo overwrites it with the default string form of Tool.Distance, and
 * there is no image to refresh.
 */
namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dSphere3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dSphere3dTool Tool;
        private System.Windows.Controls.TextBlock _distanceText = new System.Windows.Controls.TextBlock();

        public Distance3dPoint3dSphere3dToolResultControl(Distance3dPoint3dSphere3dTool tool) : base(tool)
        {
            Tool = tool;
            InfoPanel.Children.Add(_distanceText);
        }

        public override void UpdateResultImage()
        {
        }

        public override void UpdateResultInfo()
        {
            _distanceText.Text = $"Distance: {Tool.Distance}";
        }
    }
}
