/*
 * Shows a point-to-segment distance over the input image. The segment is edited through
 * EditSegment, while the point's coordinates come back through DataChanged and are written into
 * Tool.Point. UpdateResultInfo draws the point and segment, then the closest point on the segment
 * and the distance, and mirrors them into the info view model.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistancePointSegmentToolResultControl : ToolResultControl
    {
        private DistancePointSegmentTool Tool;
        private DistancePointSegmentToolResultViewModel _viewModel;
        private DistancePointSegmentToolResultInfoViewModel _infoViewModel = new DistancePointSegmentToolResultInfoViewModel();
        public DistancePointSegmentControl _distancePointSegmentControl = new DistancePointSegmentControl();

        public DistancePointSegmentToolResultControl(DistancePointSegmentTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistancePointSegmentToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distancePointSegmentControl);
            ShowInfo(_infoViewModel, "Distance", "SegmentX", "SegmentY");
            EditSegment(_distancePointSegmentControl, () => Tool.Segment);
            _distancePointSegmentControl.DataChanged += (name, value) =>
            {
                // Only X and Y are handled. The value must be a boxed double or the cast throws,
                // and Tool.Point must already exist.
                if (name == "X") Tool.Point.X = (double)value;
                else if (name == "Y") Tool.Point.Y = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Point == null || Tool.Segment == null) return;
            _distancePointSegmentControl.Init(Tool.Point.X, Tool.Point.Y, Tool.Segment);
            // The inputs are drawn even without a result. The closest point and the distance wait
            // until PointOnSegment is set.
            if (Tool.PointOnSegment == null) return;
            _distancePointSegmentControl.UpdateResult(Tool.PointOnSegment.X, Tool.PointOnSegment.Y, Tool.Distance);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.SegmentX = Tool.PointOnSegment.X;
            _infoViewModel.SegmentY = Tool.PointOnSegment.Y;
        }
    }
}
