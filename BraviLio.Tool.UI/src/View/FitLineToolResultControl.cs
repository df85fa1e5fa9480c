/*
 * Shows the line-fitting tool's input points and fitted line over its input image through a
 * FitLineControl, with the line's point and angle in an info panel. UpdateResultInfo draws the
 * points first, then the line if there is one.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class FitLineToolResultControl : ToolResultControl
    {
        private FitLineTool Tool;
        private FitLineToolResultViewModel _viewModel;
        private FitLineToolResultInfoViewModel _infoViewModel = new FitLineToolResultInfoViewModel();
        public FitLineControl _fitLineControl = new FitLineControl();

        public FitLineToolResultControl(FitLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new FitLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _fitLineControl);
            ShowInfo(_infoViewModel, "X", "Y", "Angle");
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Points == null) return;
            _fitLineControl.Init(Tool.Points);
            // Points without a fitted line are still drawn, and X, Y and Angle keep their previous
            // values.
            if (Tool.ResultLine == null) return;
            _fitLineControl.UpdateResult(Tool.ResultLine);
            _infoViewModel.X = Tool.ResultLine.Point.X;
            _infoViewModel.Y = Tool.ResultLine.Point.Y;
            _infoViewModel.Angle = Tool.ResultLine.Angle;
        }
    }
}
