using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudSaveToolResultControl : ToolResultControl
    {
        private PointCloudSaveTool Tool;
        private PointCloudSaveToolResultViewModel _viewModel;

        public PointCloudSaveToolResultControl(PointCloudSaveTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudSaveToolResultViewModel(tool);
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
