using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudTransformToolResultControl : ToolResultControl
    {
        private PointCloudTransformTool Tool;
        private PointCloudTransformToolResultViewModel _viewModel;

        public PointCloudTransformToolResultControl(PointCloudTransformTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudTransformToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddPoints(_viewModel, "Points", "CustomPointMaterial");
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
