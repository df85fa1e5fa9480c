/*
 * Shows a point-to-circle distance over the input image. The point and circle can be edited in the
 * overlay, whose getters always read the tool's current objects, and an info view model shows the
 * distance and the closest point on the circle. The image and the info are refreshed by separate
 * overrides.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistancePointCircleToolResultControl : ToolResultControl
    {
        private DistancePointCircleTool Tool;
        private DistancePointCircleResultViewModel _viewModel;
        private DistancePointCircleToolResultInfoViewModel _infoViewModel = new DistancePointCircleToolResultInfoViewModel();
        public DistancePointCircleControl _distancePointCircleControl = new DistancePointCircleControl();

        public DistancePointCircleToolResultControl(DistancePointCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistancePointCircleResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distancePointCircleControl, _distancePointCircleControl.PointControl, _distancePointCircleControl.CircleControl);
            ShowInfo(_infoViewModel, "Distance", "CircleX", "CircleY");
            EditPoint(_distancePointCircleControl.PointControl, () => Tool.Point);
            EditCircle(_distancePointCircleControl.CircleControl, () => Tool.Circle);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Without both inputs the overlay cannot be initialised, so nothing is changed.
            if (Tool.Point == null || Tool.Circle == null) return;
            _distancePointCircleControl.Init(Tool.Point, Tool.Circle);
            // The inputs are drawn even when no result exists. The distance and circle coordinates
            // are updated only once PointOnCircle is set.
            if (Tool.PointOnCircle == null) return;
            _distancePointCircleControl.UpdateResult(Tool.Distance, Tool.Point, Tool.PointOnCircle);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.CircleX = Tool.PointOnCircle.X;
            _infoViewModel.CircleY = Tool.PointOnCircle.Y;
        }
    }
}
