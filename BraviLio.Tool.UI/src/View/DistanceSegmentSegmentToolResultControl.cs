/*
 * Shows the distance between two segments over the input image, with SegmentA and SegmentB each
 * editable in the overlay through getters that read the tool's current segments. UpdateResultInfo
 * first loads both segments into the overlay. If the tool has both closest points, it then draws
 * the connection and copies the distance and the four coordinates into the info view model.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistanceSegmentSegmentToolResultControl : ToolResultControl
    {
        private DistanceSegmentSegmentTool Tool;
        private DistanceSegmentSegmentToolResultViewModel _viewModel;
        private DistanceSegmentSegmentToolResultInfoViewModel _infoViewModel = new DistanceSegmentSegmentToolResultInfoViewModel();
        public DistanceSegmentSegmentControl _distanceSegmentSegmentControl = new DistanceSegmentSegmentControl();

        public DistanceSegmentSegmentToolResultControl(DistanceSegmentSegmentTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistanceSegmentSegmentToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distanceSegmentSegmentControl, _distanceSegmentSegmentControl.SegmentA, _distanceSegmentSegmentControl.SegmentB);
            ShowInfo(_infoViewModel, "Distance", "SegmentAX", "SegmentAY", "SegmentBX", "SegmentBY");
            EditSegment(_distanceSegmentSegmentControl.SegmentA, () => Tool.SegmentA);
            EditSegment(_distanceSegmentSegmentControl.SegmentB, () => Tool.SegmentB);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // If either segment is missing, nothing is redrawn and the info values keep their last
            // figures.
            if (Tool.SegmentA == null || Tool.SegmentB == null) return;
            _distanceSegmentSegmentControl.Init(Tool.SegmentA, Tool.SegmentB);
            if (Tool.PointOnSegmentA == null || Tool.PointOnSegmentB == null) return;
            // The arguments go A's closest point, then B's, then the distance, and the info fields
            // follow the same A-then-B pairing.
            _distanceSegmentSegmentControl.UpdateResult(Tool.PointOnSegmentA.X, Tool.PointOnSegmentA.Y, Tool.PointOnSegmentB.X, Tool.PointOnSegmentB.Y, Tool.Distance);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.SegmentAX = Tool.PointOnSegmentA.X;
            _infoViewModel.SegmentAY = Tool.PointOnSegmentA.Y;
            _infoViewModel.SegmentBX = Tool.PointOnSegmentB.X;
            _infoViewModel.SegmentBY = Tool.PointOnSegmentB.Y;
        }
    }
}
