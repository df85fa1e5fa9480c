/*
 * Shows a 3D circle result as a line model placed by ModelTransform in a viewport.
 * UpdateResultImage recomputes the view model; no info panel is created, so UpdateResultInfo has
 * nothing to update.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dCircleToolResultControl : ToolResultControl
    {
        private Create3dCircleTool Tool;
        private Create3dCircleToolResultViewModel _viewModel;

        public Create3dCircleToolResultControl(Create3dCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dCircleToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddLine(_viewModel, "Model", transform: "ModelTransform");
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
