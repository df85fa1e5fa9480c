/*
 * Shows a depth tool's point cloud in a 3D viewport. The constructor builds a view model over the
 * tool and registers its point set. UpdateResultImage asks that view model to refresh, and no
 * numeric info is shown.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DepthToPointCloudToolResultControl : ToolResultControl
    {
        private DepthToPointCloudTool Tool;
        private DepthToPointCloudToolResultViewModel _viewModel;

        public DepthToPointCloudToolResultControl(DepthToPointCloudTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DepthToPointCloudToolResultViewModel(tool);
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
