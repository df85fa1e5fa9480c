/*
 * Shows the line-finding tool's result on its input image, with a SegmentControl for the editable
 * search segment and a LineControl for the found line. Edits to the segment flow through
 * DataChanged into the tool's start and end points. UpdateResultInfo sends those points back to
 * the segment, shows the line only when one was found, and lists one row for each edge.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class FindLineResultControl : ToolResultControl
    {
        private FindLineTool Tool;
        private FindLineResultViewModel _viewModel;
        private FindLineResultInfoViewModel _infoViewModel = new FindLineResultInfoViewModel();
        public SegmentControl _segmentControl = new SegmentControl();
        public LineControl _lineControl = new LineControl();

        public FindLineResultControl(FindLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new FindLineResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _segmentControl, _lineControl);
            ShowInfo(_infoViewModel, "ResultX", "ResultY", "ResultAngle");
            ShowInfoList(_infoViewModel.Results);
            // Values are unboxed as double, and names other than the four listed are ignored.
            _segmentControl.DataChanged += (name, value) =>
            {
                if (name == "StartX") Tool.StartPoint.X = (double)value;
                else if (name == "StartY") Tool.StartPoint.Y = (double)value;
                else if (name == "EndX") Tool.EndPoint.X = (double)value;
                else if (name == "EndY") Tool.EndPoint.Y = (double)value;
            };
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Without both endpoints the segment cannot be drawn, so nothing is updated, not even
            // the edge list.
            if (Tool.StartPoint == null || Tool.EndPoint == null) return;
            _segmentControl.Init(Tool.StartPoint.X, Tool.StartPoint.Y, Tool.EndPoint.X, Tool.EndPoint.Y);
            _infoViewModel.Results.Clear();
            // Collapsing the line control hides the previous line when a run finds none, while the
            // info values keep their last numbers.
            _lineControl.Visibility = Tool.ResultLine == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            if (Tool.ResultLine == null) return;
            _lineControl.Init(Tool.ResultLine);
            _infoViewModel.ResultX = Tool.ResultLine.Point.X;
            _infoViewModel.ResultY = Tool.ResultLine.Point.Y;
            _infoViewModel.ResultAngle = Tool.ResultLine.Angle;
            // A null EdgeResult gives no rows, and IDs are list indices starting at 0.
            for (int i = 0; i < (Tool.EdgeResult?.Count ?? 0); i++)
            {
                var edge = Tool.EdgeResult[i];
                _infoViewModel.Results.Add(new FindLineResultModel() { ID = i, Score = edge.Score, X = edge.Position.X, Y = edge.Position.Y, Contrast = edge.Contrast });
            }
        }
    }
}
