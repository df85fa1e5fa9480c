/*
 * Shows a loaded point cloud in a 3D viewport as one point set bound to the view model's Points
 * with its CustomPointMaterial. UpdateResultImage refreshes the scene, and UpdateResultInfo has
 * nothing to list.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudLoadToolResultControl : ToolResultControl
    {
        private PointCloudLoadTool Tool;
        private PointCloudLoadToolResultViewModel _viewModel;

        public PointCloudLoadToolResultControl(PointCloudLoadTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudLoadToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddPoints(_viewModel, "Points", "CustomPointMaterial");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
