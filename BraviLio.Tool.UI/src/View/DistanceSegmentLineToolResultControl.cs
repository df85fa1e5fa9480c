/*
 * Shows a segment-to-line distance over the input image. The line and segment are editable in the
 * overlay and tied to the tool through getters, and the info view model lists the distance with
 * the closest point on each shape. The image and the info refresh separately. The info refresh
 * needs both inputs to draw anything and both closest points to show a result.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistanceSegmentLineToolResultControl : ToolResultControl
    {
        private DistanceSegmentLineTool Tool;
        private DistanceSegmentLineToolResultViewModel _viewModel;
        private DistanceSegmentLineToolResultInfoViewModel _infoViewModel = new DistanceSegmentLineToolResultInfoViewModel();
        public DistanceSegmentLineControl _distanceSegmentLineControl = new DistanceSegmentLineControl();

        public DistanceSegmentLineToolResultControl(DistanceSegmentLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistanceSegmentLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distanceSegmentLineControl, _distanceSegmentLineControl.InputLine, _distanceSegmentLineControl.InputSegment);
            ShowInfo(_infoViewModel, "Distance", "SegmentX", "SegmentY", "LineX", "LineY");
            EditLine(_distanceSegmentLineControl.InputLine, () => Tool.Line);
            EditSegment(_distanceSegmentLineControl.InputSegment, () => Tool.Segment);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Line == null || Tool.Segment == null) return;
            _distanceSegmentLineControl.Init(Tool.Line, Tool.Segment);
            if (Tool.PointOnLine == null || Tool.PointOnSegment == null) return;
            // Here the line point comes before the segment point, the reverse of the info fields
            // set below, so keep this order when changing either side.
            _distanceSegmentLineControl.UpdateResult(Tool.PointOnLine.X, Tool.PointOnLine.Y, Tool.PointOnSegment.X, Tool.PointOnSegment.Y, Tool.Distance);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.SegmentX = Tool.PointOnSegment.X;
            _infoViewModel.SegmentY = Tool.PointOnSegment.Y;
            _infoViewModel.LineX = Tool.PointOnLine.X;
            _infoViewModel.LineY = Tool.PointOnLine.Y;
        }
    }
}
