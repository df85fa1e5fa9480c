/*
 * Shows two circles and their intersection points over the input image. The composite control and
 * its two circle controls are all passed to ShowImage, and EditCircle links each circle control to
 * the tool's CircleA or CircleB. UpdateResultInfo sends both circles and the points to the
 * control, then fills in the count, the flag and the coordinates.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class IntersectCircleCircleToolResultControl : ToolResultControl
    {
        private IntersectCircleCircleTool Tool;
        private IntersectCircleCircleToolResultViewModel _viewModel;
        private IntersectCircleCircleToolResultInfoViewModel _infoViewModel = new IntersectCircleCircleToolResultInfoViewModel();
        public IntersectCircleCircleControl _intersectCircleCircleControl = new IntersectCircleCircleControl();

        public IntersectCircleCircleToolResultControl(IntersectCircleCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new IntersectCircleCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _intersectCircleCircleControl, _intersectCircleCircleControl.CircleControlA, _intersectCircleCircleControl.CircleControlB);
            ShowInfo(_infoViewModel, "Intersects", "NumPionts", "X0", "Y0", "X1", "Y1");
            // A lambda is passed, so the tool's circle is read each time it is invoked, even if
            // CircleA is replaced later.
            EditCircle(_intersectCircleCircleControl.CircleControlA, () => Tool.CircleA);
            EditCircle(_intersectCircleCircleControl.CircleControlB, () => Tool.CircleB);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Both circles are needed to draw anything; if either is missing, the control and
            // panel keep their previous state.
            if (Tool.CircleA == null || Tool.CircleB == null) return;
            _intersectCircleCircleControl.Init(Tool.CircleA, Tool.CircleB);
            _intersectCircleCircleControl.UpdateResult(Tool.NumPoints, Tool.IntersectionPoint0, Tool.IntersectionPoint1);

            _infoViewModel.NumPionts = Tool.NumPoints;
            // The flag is True whenever NumPoints is above 0, so 2 gives True and 0 gives False.
            _infoViewModel.Intersects = (Tool.NumPoints > 0).ToString();
            // Each point is copied only when it is not null, so a null point leaves its
            // coordinates at their earlier values.
            if (Tool.IntersectionPoint0 != null) { _infoViewModel.X0 = Tool.IntersectionPoint0.X; _infoViewModel.Y0 = Tool.IntersectionPoint0.Y; }
            if (Tool.IntersectionPoint1 != null) { _infoViewModel.X1 = Tool.IntersectionPoint1.X; _infoViewModel.Y1 = Tool.IntersectionPoint1.Y; }
        }
    }
}
