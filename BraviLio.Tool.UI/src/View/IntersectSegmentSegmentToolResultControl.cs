/*
 * Shows a segment–segment intersection result: the input image with overlays for both segments,
 * and an info panel with the intersect flag, the count and the point. The constructor wires the
 * image, the info fields and segment editing through the ToolResultControl base. UpdateResultInfo
 * copies the results once both segments are present.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class IntersectSegmentSegmentToolResultControl : ToolResultControl
    {
        private IntersectSegmentSegmentTool Tool;
        private IntersectSegmentSegmentToolResultViewModel _viewModel;
        private IntersectSegmentSegmentToolResultInfoViewModel _infoViewModel = new IntersectSegmentSegmentToolResultInfoViewModel();
        public IntersectSegmentSegmentControl _intersectSegmentSegmentControl = new IntersectSegmentSegmentControl();

        public IntersectSegmentSegmentToolResultControl(IntersectSegmentSegmentTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new IntersectSegmentSegmentToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _intersectSegmentSegmentControl, _intersectSegmentSegmentControl.SegmentA, _intersectSegmentSegmentControl.SegmentB);
            ShowInfo(_infoViewModel, "Intersects", "NumPionts", "X", "Y");
            // Each lambda reads its segment from the tool when invoked, not at construction.
            EditSegment(_intersectSegmentSegmentControl.SegmentA, () => Tool.SegmentA);
            EditSegment(_intersectSegmentSegmentControl.SegmentB, () => Tool.SegmentB);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.SegmentA == null || Tool.SegmentB == null) return;
            _intersectSegmentSegmentControl.Init(Tool.SegmentA, Tool.SegmentB);
            _infoViewModel.NumPionts = Tool.NumPoints;
            // Intersects is the text of IsIntersected, "True" or "False", and it is set before the
            // point check.
            _infoViewModel.Intersects = Tool.IsIntersected.ToString();
            if (Tool.IntersectionPoint == null) return;
            // This overlay takes the point object itself, while the other intersection views pass
            // X and Y.
            _intersectSegmentSegmentControl.UpdateResult(Tool.IntersectionPoint, Tool.NumPoints);
            _infoViewModel.X = Tool.IntersectionPoint.X;
            _infoViewModel.Y = Tool.IntersectionPoint.Y;
        }
    }
}
