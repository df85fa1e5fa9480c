/*
 * Shows the input image with an overlay holding two editable segments, A and B, for
 * CreateSegmentAvgSegsTool. The overlay also shows the result segment, whose endpoints appear in
 * the info panel. The overlay's SegmentA and SegmentB shapes are handed to ShowImage and each is
 * bound to the tool's matching segment through EditSegment. UpdateResultInfo loads both input
 * segments and the line style into the overlay before the result.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateSegmentAvgSegsToolResultControl : ToolResultControl
    {
        private CreateSegmentAvgSegsTool Tool;
        private CreateSegmentAvgSegsToolResultViewModel _viewModel;
        private CreateSegmentAvgSegsToolResultInfoViewModel _infoViewModel = new CreateSegmentAvgSegsToolResultInfoViewModel();
        public CreateSegmentAvgSegsControl _createSegmentAvgSegsControl = new CreateSegmentAvgSegsControl();

        public CreateSegmentAvgSegsToolResultControl(CreateSegmentAvgSegsTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateSegmentAvgSegsToolResultViewModel(tool);
            // Both segment shapes are passed beside the overlay itself, so the base can use them
            // as separate editable shapes.
            ShowImage(_viewModel, "MainImage", _createSegmentAvgSegsControl, _createSegmentAvgSegsControl.SegmentA, _createSegmentAvgSegsControl.SegmentB);
            ShowInfo(_infoViewModel, "StartX", "StartY", "EndX", "EndY");
            // The tool segment is passed as a getter, so whatever object Tool.SegmentA holds when
            // the lambda runs is used, not the one present at construction.
            EditSegment(_createSegmentAvgSegsControl.SegmentA, () => Tool.SegmentA);
            EditSegment(_createSegmentAvgSegsControl.SegmentB, () => Tool.SegmentB);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.SegmentA == null || Tool.SegmentB == null) return;
            // Both input segments must exist for Init. The result is optional and handled next.
            _createSegmentAvgSegsControl.Init(Tool.SegmentA, Tool.SegmentB, Tool.LineThickness, Tool.LineBrush, Tool.LineStyle);
            // A missing result leaves the overlay showing only the inputs and the panel unchanged.
            if (Tool.ResultSegment == null) return;
            _createSegmentAvgSegsControl.UpdateResult(Tool.ResultSegment);
            _infoViewModel.StartX = Tool.ResultSegment.StartPoint.X;
            _infoViewModel.StartY = Tool.ResultSegment.StartPoint.Y;
            _infoViewModel.EndX = Tool.ResultSegment.EndPoint.X;
            _infoViewModel.EndY = Tool.ResultSegment.EndPoint.Y;
        }
    }
}
