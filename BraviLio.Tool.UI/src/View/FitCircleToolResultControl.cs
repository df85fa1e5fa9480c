/*
 * Shows the circle-fitting tool's input points and fitted circle over its input image through a
 * FitCircleControl, with the circle's center and radius in an info panel. UpdateResultInfo draws
 * the points first, then the circle if there is one.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class FitCircleToolResultControl : ToolResultControl
    {
        private FitCircleTool Tool;
        private FitCircleToolResultViewModel _viewModel;
        private FitCircleToolResultInfoViewModel _infoViewModel = new FitCircleToolResultInfoViewModel();
        public FitCircleControl _fitCircleControl = new FitCircleControl();

        public FitCircleToolResultControl(FitCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new FitCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _fitCircleControl);
            ShowInfo(_infoViewModel, "CenterX", "CenterY", "Radius");
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Points == null) return;
            _fitCircleControl.Init(Tool.Points);
            // When there are points but no circle, the points are still drawn and the info panel
            // keeps its previous values.
            if (Tool.ResultCircle == null) return;
            _fitCircleControl.UpdateResult(Tool.ResultCircle);
            _infoViewModel.CenterX = Tool.ResultCircle.Center.X;
            _infoViewModel.CenterY = Tool.ResultCircle.Center.Y;
            _infoViewModel.Radius = Tool.ResultCircle.Radius;
        }
    }
}
