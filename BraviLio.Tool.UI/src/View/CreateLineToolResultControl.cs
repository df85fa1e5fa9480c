/*
 * Shows the input image with an overlay for CreateLineTool, whose inputs are a point and an angle.
 * Overlay edits update the tool through DataChanged. UpdateResultInfo loads the overlay from the
 * tool's inputs and style, then shows the resulting line's point and angle.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateLineToolResultControl : ToolResultControl
    {
        private CreateLineTool Tool;
        private CreateLineToolResultViewModel _viewModel;
        private CreateLineToolResultInfoViewModel _infoViewModel = new CreateLineToolResultInfoViewModel();
        public CreateLineControl _createLineControl = new CreateLineControl();

        public CreateLineToolResultControl(CreateLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _createLineControl);
            ShowInfo(_infoViewModel, "X", "Y", "Angle");
            // X and Y are written into the object held by Tool.Point, but Angle is set directly on
            // the tool. Each value must be a boxed double.
            _createLineControl.DataChanged += (name, value) =>
            {
                if (name == "X") Tool.Point.X = (double)value;
                else if (name == "Y") Tool.Point.Y = (double)value;
                else if (name == "Angle") Tool.Angle = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            // Only the background image is rebuilt here, through the base EditorImage helper.
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Point == null) return;
            // Only Tool.Point is null-checked above because Angle is read as a plain value here.
            _createLineControl.Init(Tool.Point.X, Tool.Point.Y, Tool.Angle, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // Without a result line, the overlay keeps showing the inputs and the panel keeps its
            // previous numbers.
            if (Tool.ResultLine == null) return;
            _createLineControl.UpdateResult(Tool.ResultLine);
            _infoViewModel.X = Tool.ResultLine.Point.X;
            _infoViewModel.Y = Tool.ResultLine.Point.Y;
            _infoViewModel.Angle = Tool.ResultLine.Angle;
        }
    }
}
