/*
 * Shows the input image with an editable circle overlay for CreateCircleTool. Edits in the overlay
 * write straight into the tool's center point and radius through DataChanged. UpdateResultInfo
 * goes the other way: it pushes the tool's inputs and drawing style into the overlay, then the
 * computed circle into the overlay and info panel.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateCircleToolResultControl : ToolResultControl
    {
        private CreateCircleTool Tool;
        private CreateCircleToolResultViewModel _viewModel;
        private CreateCircleToolResultInfoViewModel _infoViewModel = new CreateCircleToolResultInfoViewModel();
        public CreateCircleControl _createCircleControl = new CreateCircleControl();

        public CreateCircleToolResultControl(CreateCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _createCircleControl);
            ShowInfo(_infoViewModel, "CenterX", "CenterY", "Radius");
            // The value arrives as object and is unboxed with (double), so the overlay must raise
            // these names with boxed double values. Any other name is ignored.
            _createCircleControl.DataChanged += (name, value) =>
            {
                if (name == "CenterX") Tool.CenterPoint.X = (double)value;
                else if (name == "CenterY") Tool.CenterPoint.Y = (double)value;
                else if (name == "Radius") Tool.Radius = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            // Each call rebuilds the displayed image from the tool's current input image through
            // the base EditorImage helper.
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.CenterPoint == null) return;
            // The overlay is initialised from the tool's inputs before the result check, so the
            // editable circle still appears when the tool has produced no result.
            _createCircleControl.Init(Tool.CenterPoint.X, Tool.CenterPoint.Y, Tool.Radius, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // Once the overlay holds the inputs, the result circle and the info panel are updated
            // only if a result exists.
            if (Tool.ResultCircle == null) return;
            _createCircleControl.UpdateResult(Tool.ResultCircle);
            _infoViewModel.CenterX = Tool.ResultCircle.Center.X;
            _infoViewModel.CenterY = Tool.ResultCircle.Center.Y;
            _infoViewModel.Radius = Tool.ResultCircle.Radius;
        }
    }
}
