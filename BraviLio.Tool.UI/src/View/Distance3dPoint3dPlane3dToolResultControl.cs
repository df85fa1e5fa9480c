/*
 * Shows only the numeric result of a 3D point-to-plane distance. There is no viewport, so
 * UpdateResultImage is empty, and UpdateResultInfo copies Tool.Distance into the info view model
 * passed to ShowInfo.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dPlane3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dPlane3dTool Tool;
        private Distance3dPoint3dPlane3dToolResultInfoViewModel _infoViewModel = new Distance3dPoint3dPlane3dToolResultInfoViewModel();

        public Distance3dPoint3dPlane3dToolResultControl(Distance3dPoint3dPlane3dTool tool) : base(tool)
        {
            Tool = tool;
            ShowInfo(_infoViewModel, "Distance");
        }

        public override void UpdateResultImage()
        {
        }

        public override void UpdateResultInfo()
        {
            _infoViewModel.Distance = Tool.Distance;
        }
    }
}
