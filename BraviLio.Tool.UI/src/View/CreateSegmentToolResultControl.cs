/*
 * Shows the input image with an editable segment overlay for CreateSegmentTool. Overlay edits move
 * the tool's start and end points through DataChanged. UpdateResultInfo loads those points and the
 * line style into the overlay, then shows the result segment in the overlay and info panel.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateSegmentToolResultControl : ToolResultControl
    {
        private CreateSegmentTool Tool;
        private CreateSegmentToolResultViewModel _viewModel;
        private CreateSegmentToolResultInfoViewModel _infoViewModel = new CreateSegmentToolResultInfoViewModel();
        public CreateSegmentControl _createSegmentControl = new CreateSegmentControl();

        public CreateSegmentToolResultControl(CreateSegmentTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateSegmentToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _createSegmentControl);
            ShowInfo(_infoViewModel, "StartX", "StartY", "EndX", "EndY");
            // Edits change coordinates on the existing StartPoint and EndPoint objects. Names
            // other than the four listed are ignored, and each value must unbox as double.
            _createSegmentControl.DataChanged += (name, value) =>
            {
                if (name == "StartX") Tool.StartPoint.X = (double)value;
                else if (name == "StartY") Tool.StartPoint.Y = (double)value;
                else if (name == "EndX") Tool.EndPoint.X = (double)value;
                else if (name == "EndY") Tool.EndPoint.Y = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            // MainImage is reassigned each time from the base EditorImage helper applied to the
            // tool's input image.
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Both endpoints are dereferenced by Init, so the method stops here if either is
            // missing.
            if (Tool.StartPoint == null || Tool.EndPoint == null) return;
            // The arguments are start X, start Y, end X, end Y, then thickness, brush and style.
            // The overlay is set up before any result exists.
            _createSegmentControl.Init(Tool.StartPoint.X, Tool.StartPoint.Y, Tool.EndPoint.X, Tool.EndPoint.Y, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // Only once ResultSegment is set are the result drawn and its endpoints copied to the
            // panel.
            if (Tool.ResultSegment == null) return;
            _createSegmentControl.UpdateResult(Tool.ResultSegment);
            _infoViewModel.StartX = Tool.ResultSegment.StartPoint.X;
            _infoViewModel.StartY = Tool.ResultSegment.StartPoint.Y;
            _infoViewModel.EndX = Tool.ResultSegment.EndPoint.X;
            _infoViewModel.EndY = Tool.ResultSegment.EndPoint.Y;
        }
    }
}
