/*
 * Shows a line–line intersection result: the tool's input image with an overlay of both lines and
 * an angle arc, and an info panel. The constructor wires these through the ToolResultControl base.
 * UpdateResultImage refreshes the picture, and UpdateResultInfo copies the tool's results into the
 * overlay and the info view model.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class IntersectLineLineToolResultControl : ToolResultControl
    {
        private IntersectLineLineTool Tool;
        private IntersectLineLineToolResultViewModel _viewModel;
        private IntersectLineLineToolResultInfoViewModel _infoViewModel = new IntersectLineLineToolResultInfoViewModel();
        public IntersectLineLineControl _intersectLineLineControl = new IntersectLineLineControl();

        public IntersectLineLineToolResultControl(IntersectLineLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new IntersectLineLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _intersectLineLineControl, _intersectLineLineControl.LineA, _intersectLineLineControl.LineB, _intersectLineLineControl._arcControl);
            ShowInfo(_infoViewModel, "Intersects", "NumPionts", "X", "Y", "Angle");
            // The lambda reads Tool.LineA when it is invoked, so the tool's current line is used,
            // not the one present at construction.
            EditLine(_intersectLineLineControl.LineA, () => Tool.LineA);
            EditLine(_intersectLineLineControl.LineB, () => Tool.LineB);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.LineA == null || Tool.LineB == null) return;
            _intersectLineLineControl.Init(Tool.LineA, Tool.LineB);
            _infoViewModel.NumPionts = Tool.NumPoints;
            // bool.ToString gives "True" or "False", so NumPoints 0 gives "False" and 2 gives
            // "True".
            _infoViewModel.Intersects = (Tool.NumPoints > 0).ToString();
            _infoViewModel.Angle = Tool.Angle;
            // The count and angle are already set at this point, so they show even when no point
            // exists; the overlay result and X, Y wait for a point.
            if (Tool.IntersectionPoint == null) return;
            _intersectLineLineControl.UpdateResult(Tool.IntersectionPoint.X, Tool.IntersectionPoint.Y, Tool.LineA.Angle, Tool.Angle, Tool.NumPoints);
            _infoViewModel.X = Tool.IntersectionPoint.X;
            _infoViewModel.Y = Tool.IntersectionPoint.Y;
        }
    }
}
