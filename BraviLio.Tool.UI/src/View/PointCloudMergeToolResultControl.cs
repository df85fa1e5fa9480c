using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudMergeToolResultControl : ToolResultControl
    {
        private PointCloudMergeTool Tool;
        private PointCloudMergeToolResultViewModel _viewModel;

        public PointCloudMergeToolResultControl(PointCloudMergeTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudMergeToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddPointsColored(_viewModel, "InputPoints1", "InputPointCloudColor1");
            AddPointsColored(_viewModel, "InputPoints2", "InputPointCloudColor2");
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
