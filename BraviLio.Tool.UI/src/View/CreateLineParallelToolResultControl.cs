/*
 * Shows the input image with an overlay for CreateLineParallelTool, which takes a point and a
 * reference line given as a point plus an angle. Overlay edits write into Tool.Point and Tool.Line
 * through DataChanged. UpdateResultInfo reloads the overlay from those inputs, then shows the
 * resulting line's point and angle.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateLineParallelToolResultControl : ToolResultControl
    {
        private CreateLineParallelTool Tool;
        private CreateLineParallelToolResultViewModel _viewModel;
        private CreateLineParallelToolResultInfoViewModel _infoViewModel = new CreateLineParallelToolResultInfoViewModel();
        public CreateLineParallelControl _createLineParallelControl = new CreateLineParallelControl();

        public CreateLineParallelToolResultControl(CreateLineParallelTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateLineParallelToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _createLineParallelControl);
            ShowInfo(_infoViewModel, "X", "Y", "Angle");
            // PointX and PointY edit the free point, while LineX, LineY and LineAngle edit the
            // reference line. Values must be boxed doubles for the cast to succeed.
            _createLineParallelControl.DataChanged += (name, value) =>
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
            // This refreshes only the background image. The overlay itself is refreshed in
            // UpdateResultInfo.
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Point == null || Tool.Line == null) return;
            // The argument order is point X and Y, reference line X, Y and angle, then the drawing
            // style. Both inputs are checked non-null just above, because Init dereferences each.
            _createLineParallelControl.Init(Tool.Point.X, Tool.Point.Y, Tool.Line.Point.X, Tool.Line.Point.Y, Tool.Line.Angle, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // The inputs are shown even without a result. The result line and the panel wait until
            // ResultLine is set.
            if (Tool.ResultLine == null) return;
            _createLineParallelControl.UpdateResult(Tool.ResultLine);
            _infoViewModel.X = Tool.ResultLine.Point.X;
            _infoViewModel.Y = Tool.ResultLine.Point.Y;
            _infoViewModel.Angle = Tool.ResultLine.Angle;
        }
    }
}
