/*
 * Shows a point-to-line distance over the input image. The overlay control holds an editable line
 * and an editable point tied to the tool's Line and Point, and the info view model lists the
 * distance and the foot on the line. UpdateResultInfo draws the inputs first and adds the result
 * only when it exists.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistancePointLineToolResultControl : ToolResultControl
    {
        private DistancePointLineTool Tool;
        private DistancePointLineToolResultViewModel _viewModel;
        private DistancePointLineToolResultInfoViewModel _infoViewModel = new DistancePointLineToolResultInfoViewModel();
        public DistancePointLineControl _distancePointLineControl = new DistancePointLineControl();

        public DistancePointLineToolResultControl(DistancePointLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistancePointLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distancePointLineControl, _distancePointLineControl._LineControl, _distancePointLineControl._pointControl);
            ShowInfo(_infoViewModel, "Distance", "ResultLineX", "ResultLineY");
            EditLine(_distancePointLineControl._LineControl, () => Tool.Line);
            EditPoint(_distancePointLineControl._pointControl, () => Tool.Point);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Init needs both the line and the point, so the method stops when either is missing.
            if (Tool.Point == null || Tool.Line == null) return;
            _distancePointLineControl.Init(Tool.Line, Tool.Point);
            if (Tool.PointOnLine == null) return;
            // Unlike the other 2D controls here, this UpdateResult takes the point, then the foot
            // on the line, then the distance.
            _distancePointLineControl.UpdateResult(Tool.Point, Tool.PointOnLine, Tool.Distance);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.ResultLineX = Tool.PointOnLine.X;
            _infoViewModel.ResultLineY = Tool.PointOnLine.Y;
        }
    }
}
