/*
 * Shows the circle-finding tool's result on its input image and lets the user edit the search
 * region. A CircleRectangleControl drawn over the image reports edits through DataChanged, and the
 * constructor routes each edit into the tool's settings. UpdateResultInfo first pushes those
 * settings back into the control, then fills in the found center and radius and one row for each
 * edge.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class FindCircleToolResultControl : ToolResultControl
    {
        private FindCircleTool Tool;
        private FindCircleToolResultViewModel _viewModel;
        private FindCircleToolResultInfoViewModel _infoViewModel = new FindCircleToolResultInfoViewModel();
        public CircleRectangleControl _circleRectangleControl = new CircleRectangleControl();

        public FindCircleToolResultControl(FindCircleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new FindCircleToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _circleRectangleControl);
            ShowInfo(_infoViewModel, "CenterX", "CenterY", "Radius");
            ShowInfoList(_infoViewModel.Results);
            // Each edit arrives as a name and a boxed value, and the value is unboxed as double,
            // so any other boxed type throws InvalidCastException. Names that are not listed are
            // ignored. The center coordinates are narrowed to float, so 12.3456789 is stored as
            // about 12.345679.
            _circleRectangleControl.DataChanged += (name, value) =>
            {
                if (name == "CenterX") Tool.ExpectedCenter.X = (float)(double)value;
                else if (name == "CenterY") Tool.ExpectedCenter.Y = (float)(double)value;
                else if (name == "ExpectedRadius") Tool.ExpectedRadius = (double)value;
                else if (name == "BeginAngle") Tool.BeginAngle = (double)value;
                else if (name == "EndAngle") Tool.EndAngle = (double)value;
                else if (name == "SearchLength") Tool.SearchLength = (double)value;
                else if (name == "ProjectionLength") Tool.ProjectionLength = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // The control is re-initialised before the null check, so the search region is still
            // drawn when no circle was found.
            _circleRectangleControl.Init(Tool.ExpectedCenter, Tool.ExpectedRadius, Tool.BeginAngle, Tool.EndAngle,
                Tool.CaliperNumber, Tool.CaliperDirection, Tool.SearchLength, Tool.ProjectionLength);
            // The list is cleared before the check, so a run with no circle shows no edge rows
            // while CenterX, CenterY and Radius keep their old values.
            _infoViewModel.Results.Clear();
            if (Tool.ResultCircle == null) return;
            _circleRectangleControl.UpdateResult(Tool.ResultCircle, Tool.Results);
            _infoViewModel.CenterX = Tool.ResultCircle.Center.X;
            _infoViewModel.CenterY = Tool.ResultCircle.Center.Y;
            _infoViewModel.Radius = Tool.ResultCircle.Radius;
            // A null EdgeResult counts as zero edges, and each row's ID is its index, so three
            // edges get IDs 0, 1 and 2.
            for (int i = 0; i < (Tool.EdgeResult?.Count ?? 0); i++)
            {
                var edge = Tool.EdgeResult[i];
                _infoViewModel.Results.Add(new FindCircleResultModel() { ID = i, Score = edge.Score, X = edge.Position.X, Y = edge.Position.Y, Contrast = edge.Contrast });
            }
        }
    }
}
