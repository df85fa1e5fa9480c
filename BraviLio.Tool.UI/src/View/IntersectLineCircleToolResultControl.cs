/*
 * Shows a line and a circle with their intersection points over the input image. The composite
 * control and its line and circle parts are passed to ShowImage, and EditLine and EditCircle link
 * them to the tool's Line and Circle. UpdateResultInfo sends the shapes and points to the control,
 * then fills in the count, the flag and the coordinates.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class IntersectLineCircleToolResultControl : ToolResultControl
    {
        private IntersectLineCircleTool Tool;
        private IntersectLineCircleToolResultViewModel _viewModel;
        private IntersectLineCircleToolResultInfoViewModel _infoViewModel = new IntersectLineCircleToolResultInfoViewModel();
        public IntersectLineCircleControl _intersectLineCircleControl = new IntersectLineCircleControl();

        public IntersectLineCircleToolResultControl(IntersectLineCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new IntersectLineCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _intersectLineCircleControl, _intersectLineCircleControl.InputLine, _intersectLineCircleControl.CircleControl);
            ShowInfo(_infoViewModel, "Intersects", "NumPionts", "X0", "Y0", "X1", "Y1");
            // Lambdas are passed, so the tool's current Line and Circle are read each time they
            // are invoked.
            EditLine(_intersectLineCircleControl.InputLine, () => Tool.Line);
            EditCircle(_intersectLineCircleControl.CircleControl, () => Tool.Circle);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // The line and the circle are both required; if either is missing, nothing is redrawn
            // or updated.
            if (Tool.Line == null || Tool.Circle == null) return;
            _intersectLineCircleControl.Init(Tool.Line, Tool.Circle);
            _intersectLineCircleControl.UpdateResult(Tool.NumPoints, Tool.IntersectionPoint0, Tool.IntersectionPoint1);

            _infoViewModel.NumPionts = Tool.NumPoints;
            // Intersects is True whenever NumPoints is above 0, so 1 gives True and 0 gives False.
            _infoViewModel.Intersects = (Tool.NumPoints > 0).ToString();
            // A null intersection point leaves its X and Y at their previous values.
            if (Tool.IntersectionPoint0 != null) { _infoViewModel.X0 = Tool.IntersectionPoint0.X; _infoViewModel.Y0 = Tool.IntersectionPoint0.Y; }
            if (Tool.IntersectionPoint1 != null) { _infoViewModel.X1 = Tool.IntersectionPoint1.X; _infoViewModel.Y1 = Tool.IntersectionPoint1.Y; }
        }
    }
}
