/*
 * Shows a segment-to-circle distance over the input image, with both shapes editable in the
 * overlay through getters that read the tool's current Segment and Circle. UpdateResultInfo works
 * in two stages. It draws the inputs when both exist, and then, when both closest points exist, it
 * draws the connecting result and copies the distance and coordinates into the info view model.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistanceSegmentCircleToolResultControl : ToolResultControl
    {
        private DistanceSegmentCircleTool Tool;
        private DistanceSegmentCircleToolResultViewModel _viewModel;
        private DistanceSegmentCircleToolResultInfoViewModel _infoViewModel = new DistanceSegmentCircleToolResultInfoViewModel();
        public DistanceSegmentCircleControl _distanceSegmentCircleControl = new DistanceSegmentCircleControl();

        public DistanceSegmentCircleToolResultControl(DistanceSegmentCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistanceSegmentCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distanceSegmentCircleControl, _distanceSegmentCircleControl.Segment, _distanceSegmentCircleControl.Circle);
            ShowInfo(_infoViewModel, "Distance", "SegmentX", "SegmentY", "CircleX", "CircleY");
            EditSegment(_distanceSegmentCircleControl.Segment, () => Tool.Segment);
            EditCircle(_distanceSegmentCircleControl.Circle, () => Tool.Circle);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Stops when either input is missing, leaving the overlay and the info values
            // unchanged.
            if (Tool.Segment == null || Tool.Circle == null) return;
            _distanceSegmentCircleControl.Init(Tool.Segment, Tool.Circle);
            if (Tool.PointOnSegment == null || Tool.PointOnCircle == null) return;
            // UpdateResult takes the segment point's X and Y, then the circle point's X and Y,
            // then the distance. Swapping the pairs would draw the result at the wrong ends.
            _distanceSegmentCircleControl.UpdateResult(Tool.PointOnSegment.X, Tool.PointOnSegment.Y, Tool.PointOnCircle.X, Tool.PointOnCircle.Y, Tool.Distance);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.SegmentX = Tool.PointOnSegment.X;
            _infoViewModel.SegmentY = Tool.PointOnSegment.Y;
            _infoViewModel.CircleX = Tool.PointOnCircle.X;
            _infoViewModel.CircleY = Tool.PointOnCircle.Y;
        }
    }
}
