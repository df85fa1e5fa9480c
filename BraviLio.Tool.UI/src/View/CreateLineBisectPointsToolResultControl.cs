/*
 * Shows the input image with an overlay for CreateLineBisectPointsTool, whose inputs are a start
 * point and an end point. Dragging in the overlay writes those points back into the tool through
 * DataChanged. UpdateResultInfo reloads the overlay from the tool's points and line style, then
 * shows the resulting line's point and angle.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateLineBisectPointsToolResultControl : ToolResultControl
    {
        private CreateLineBisectPointsTool Tool;
        private CreateLineBisectPointsToolResultViewModel _viewModel;
        private CreateLineBisectPointsToolResultInfoViewModel _infoViewModel = new CreateLineBisectPointsToolResultInfoViewModel();
        public CreateLineBisectPointsControl _createLineBisectPointsControl = new CreateLineBisectPointsControl();

        public CreateLineBisectPointsToolResultControl(CreateLineBisectPointsTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateLineBisectPointsToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _createLineBisectPointsControl);
            ShowInfo(_infoViewModel, "X", "Y", "Angle");
            // Only the four names listed change the tool. Each value must be a boxed double, or
            // the unboxing cast throws.
            _createLineBisectPointsControl.DataChanged += (name, value) =>
            {
                if (name == "StartX") Tool.StartPoint.X = (double)value;
                else if (name == "StartY") Tool.StartPoint.Y = (double)value;
                else if (name == "EndX") Tool.EndPoint.X = (double)value;
                else if (name == "EndY") Tool.EndPoint.Y = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            // The base EditorImage helper wraps the tool's input image for display, and the result
            // is assigned to MainImage.
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.StartPoint == null || Tool.EndPoint == null) return;
            // The arguments go in the order start X, start Y, end X, end Y, then thickness, brush
            // and style. The overlay is set up even when no result line exists yet.
            _createLineBisectPointsControl.Init(Tool.StartPoint.X, Tool.StartPoint.Y, Tool.EndPoint.X, Tool.EndPoint.Y, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // The panel shows the result line as a single point plus an angle, so it is refreshed
            // only once ResultLine is set.
            if (Tool.ResultLine == null) return;
            _createLineBisectPointsControl.UpdateResult(Tool.ResultLine);
            _infoViewModel.X = Tool.ResultLine.Point.X;
            _infoViewModel.Y = Tool.ResultLine.Point.Y;
            _infoViewModel.Angle = Tool.ResultLine.Angle;
        }
    }
}
