/*
 * Shows a line-to-circle distance over the input image. The overlay control draws the line, the
 * circle and the result, and the line and circle stay editable through getters that read the
 * tool's current objects. An info view model lists the distance and the two closest points, and
 * UpdateResultInfo fills these in two stages.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistanceLineCircleToolResultControl : ToolResultControl
    {
        private DistanceLineCircleTool Tool;
        private DistanceLineCircleResultViewModel _viewModel;
        private DistanceLineCircleToolResultInfoViewModel _infoViewModel = new DistanceLineCircleToolResultInfoViewModel();
        public DistanceLineCircleControl _distanceLineCircleControl = new DistanceLineCircleControl();

        public DistanceLineCircleToolResultControl(DistanceLineCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistanceLineCircleResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distanceLineCircleControl, _distanceLineCircleControl.InputLine, _distanceLineCircleControl.CircleControl);
            ShowInfo(_infoViewModel, "Distance", "LineX", "LineY", "CircleX", "CircleY");
            EditLine(_distanceLineCircleControl.InputLine, () => Tool.Line);
            EditCircle(_distanceLineCircleControl.CircleControl, () => Tool.Circle);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // The first stage needs only the inputs: without both a line and a circle the overlay
            // cannot be initialised, so the method stops and the info values keep their previous
            // figures.
            if (Tool.Line == null || Tool.Circle == null) return;
            _distanceLineCircleControl.Init(Tool.Line, Tool.Circle);
            // The second stage needs the tool's results: if either closest point is missing, the
            // inputs are drawn but no distance or coordinates are updated.
            if (Tool.PointOnLine == null || Tool.PointOnCircle == null) return;
            _distanceLineCircleControl.UpdateResult(Tool.Distance, Tool.PointOnLine, Tool.PointOnCircle);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.LineX = Tool.PointOnLine.X;
            _infoViewModel.LineY = Tool.PointOnLine.Y;
            _infoViewModel.CircleX = Tool.PointOnCircle.X;
            _infoViewModel.CircleY = Tool.PointOnCircle.Y;
        }
    }
}
