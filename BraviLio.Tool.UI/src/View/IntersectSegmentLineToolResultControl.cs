/*
 * Shows a segment–line intersection result: the input image with a segment and line overlay, the
 * count, whether they intersect and the single intersection point. The wiring happens in the
 * constructor through the ToolResultControl base. UpdateResultInfo copies the tool's results once
 * both shapes exist.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class IntersectSegmentLineToolResultControl : ToolResultControl
    {
        private IntersectSegmentLineTool Tool;
        private IntersectSegmentLineToolResultViewModel _viewModel;
        private IntersectSegmentLineToolResultInfoViewModel _infoViewModel = new IntersectSegmentLineToolResultInfoViewModel();
        public IntersectSegmentLineControl _intersectSegmentLineControl = new IntersectSegmentLineControl();

        public IntersectSegmentLineToolResultControl(IntersectSegmentLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new IntersectSegmentLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _intersectSegmentLineControl, _intersectSegmentLineControl.Segment, _intersectSegmentLineControl.InputLine);
            ShowInfo(_infoViewModel, "Intersects", "NumPionts", "X", "Y");
            EditSegment(_intersectSegmentLineControl.Segment, () => Tool.Segment);
            // The getter lambdas read the tool's Segment and Line when invoked, so edits reach
            // whatever shapes the tool holds at that time.
            EditLine(_intersectSegmentLineControl.InputLine, () => Tool.Line);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Segment == null || Tool.Line == null) return;
            _intersectSegmentLineControl.Init(Tool.Segment, Tool.Line);
            _infoViewModel.NumPionts = Tool.NumPoints;
            // Unlike the count-based flag of the line–line view, Intersects here comes from the
            // tool's IsIntersected.
            _infoViewModel.Intersects = Tool.IsIntersected.ToString();
            // Without a point, neither the overlay result nor X and Y are written.
            if (Tool.IntersectionPoint == null) return;
            _intersectSegmentLineControl.UpdateResult(Tool.IntersectionPoint.X, Tool.IntersectionPoint.Y, Tool.NumPoints);
            _infoViewModel.X = Tool.IntersectionPoint.X;
            _infoViewModel.Y = Tool.IntersectionPoint.Y;
        }
    }
}
