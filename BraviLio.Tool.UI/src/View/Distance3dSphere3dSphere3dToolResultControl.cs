/*
 * Shows the distance between two 3D spheres as a single line of text in InfoPanel. The TextBlock
 * is created with the field, added once by the constructor and replaced in full on every
 * UpdateResultInfo call.
 */
namespace BraviLio.Tool.UI.View
{
    public class Distance3dSphere3dSphere3dToolResultControl : ToolResultControl
    {
        private Distance3dSphere3dSphere3dTool Tool;
        private System.Windows.Controls.TextBlock _distanceText = new System.Windows.Controls.TextBlock();

        public Distance3dSphere3dSphere3dToolResultControl(Distance3dSphere3dSphere3dTool tool) : base(tool)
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
