using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudPointRemoveToolResultControl : ToolResultControl
    {
        private PointCloudPointRemoveTool Tool;
        private PointCloudPointRemoveToolResultViewModel _viewModel;

        public PointCloudPointRemoveToolResultControl(PointCloudPointRemoveTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudPointRemoveToolResultViewModel(tool);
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
