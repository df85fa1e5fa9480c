/*
 * Shows the input image with an overlay for CreateLinePerpendicularTool, which takes a point and a
 * reference line given as a point and an angle. Edits flow from the overlay into the tool through
 * DataChanged. UpdateResultInfo pushes the tool's inputs and line style back to the overlay, then
 * the computed line to the overlay and info panel.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateLinePerpendicularToolResultControl : ToolResultControl
    {
        private CreateLinePerpendicularTool Tool;
        private CreateLinePerpendicularToolResultViewModel _viewModel;
        private CreateLinePerpendicularToolResultInfoViewModel _infoViewModel = new CreateLinePerpendicularToolResultInfoViewModel();
        public CreateLinePerpendicularControl _createLinePerpendicularControl = new CreateLinePerpendicularControl();

        public CreateLinePerpendicularToolResultControl(CreateLinePerpendicularTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateLinePerpendicularToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _createLinePerpendicularControl);
            ShowInfo(_infoViewModel, "X", "Y", "Angle");
            // The handler writes into the objects held by Tool.Point and Tool.Line rather than
            // replacing them. Each value is unboxed as double.
            _createLinePerpendicularControl.DataChanged += (name, value) =>
            {
                if (name == "PointX") Tool.Point.X = (double)value;
                else if (name == "PointY") Tool.Point.Y = (double)value;
                else if (name == "LineX") Tool.Line.Point.X = (double)value;
                else if (name == "LineY") Tool.Line.Point.Y = (double)value;
                else if (name == "LineAngle") Tool.Line.Angle = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            // MainImage is replaced on every call with the base EditorImage wrapping of the tool's
            // current input image.
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Point == null || Tool.Line == null) return;
            // Init receives point X and Y, then the reference line's X, Y and angle, then
            // thickness, brush and style. This happens before the result check, so inputs stay
            // editable without a result.
            _createLinePerpendicularControl.Init(Tool.Point.X, Tool.Point.Y, Tool.Line.Point.X, Tool.Line.Point.Y, Tool.Line.Angle, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // The info panel and overlay result change only once a perpendicular line has been
            // computed. Otherwise the old values remain.
            if (Tool.ResultLine == null) return;
            _createLinePerpendicularControl.UpdateResult(Tool.ResultLine);
            _infoViewModel.X = Tool.ResultLine.Point.X;
            _infoViewModel.Y = Tool.ResultLine.Point.Y;
            _infoViewModel.Angle = Tool.ResultLine.Angle;
        }
    }
}
