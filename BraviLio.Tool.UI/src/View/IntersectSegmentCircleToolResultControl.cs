/*
 * Shows a segment–circle intersection result: the input image with a segment and circle overlay,
 * and an info panel with up to two intersection points. The constructor wires the overlay, the
 * info fields and shape editing through the ToolResultControl base. UpdateResultImage refreshes
 * the picture, and UpdateResultInfo copies the tool's count and points.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class IntersectSegmentCircleToolResultControl : ToolResultControl
    {
        private IntersectSegmentCircleTool Tool;
        private IntersectSegmentCircleToolResultViewModel _viewModel;
        private IntersectSegmentCircleToolResultInfoViewModel _infoViewModel = new IntersectSegmentCircleToolResultInfoViewModel();
        public IntersectSegmentCircleControl _intersectSegmentCircleControl = new IntersectSegmentCircleControl();

        public IntersectSegmentCircleToolResultControl(IntersectSegmentCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new IntersectSegmentCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _intersectSegmentCircleControl, _intersectSegmentCircleControl.Segment, _intersectSegmentCircleControl.InputCircle);
            ShowInfo(_infoViewModel, "Intersects", "NumPionts", "X0", "Y0", "X1", "Y1");
            EditSegment(_intersectSegmentCircleControl.Segment, () => Tool.Segment);
            // As with the segment, the getter lambda reads Tool.Circle at each call rather than
            // capturing the current circle now.
            EditCircle(_intersectSegmentCircleControl.InputCircle, () => Tool.Circle);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Segment == null || Tool.Circle == null) return;
            _intersectSegmentCircleControl.Init(Tool.Segment, Tool.Circle);
            // Both points are passed here even when null; the info fields below are guarded
            // separately.
            _intersectSegmentCircleControl.UpdateResult(Tool.IntersectionPoint0, Tool.IntersectionPoint1, Tool.NumPoints);

            _infoViewModel.NumPionts = Tool.NumPoints;
            _infoViewModel.Intersects = (Tool.NumPoints > 0).ToString();
            // Each point fills its own X, Y pair only if it is not null; a null point leaves its
            // pair unchanged.
            if (Tool.IntersectionPoint0 != null) { _infoViewModel.X0 = Tool.IntersectionPoint0.X; _infoViewModel.Y0 = Tool.IntersectionPoint0.Y; }
            if (Tool.IntersectionPoint1 != null) { _infoViewModel.X1 = Tool.IntersectionPoint1.X; _infoViewModel.Y1 = Tool.IntersectionPoint1.Y; }
        }
    }
}
