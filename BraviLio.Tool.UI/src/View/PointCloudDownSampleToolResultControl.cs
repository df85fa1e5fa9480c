/*
 * Shows a point cloud down-sampling in a 3D viewport, with the input and output point sets in one
 * view, each with its own material property. UpdateResultImage refreshes the scene, and there is
 * no info to list.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudDownSampleToolResultControl : ToolResultControl
    {
        private PointCloudDownSampleTool Tool;
        private PointCloudDownSampleToolResultViewModel _viewModel;

        public PointCloudDownSampleToolResultControl(PointCloudDownSampleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudDownSampleToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddPoints(_viewModel, "InputPoints", "InputCustomPointMaterial");
            AddPoints(_viewModel, "OutputPoints", "OutputCustomPointMaterial");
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
