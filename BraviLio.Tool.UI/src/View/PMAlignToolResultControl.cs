/*
 * Shows a pattern match result: the input image with the search rectangle and the matches drawn
 * over it, and a list with one row per match. Moving the rectangle writes back to the tool's
 * MatchROI. UpdateResultInfo redraws the rectangle from MatchROI and rebuilds the rows from
 * Tool.Results.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PMAlignToolResultControl : ToolResultControl
    {
        private PM2dTool Tool;
        private PMAlignToolResultViewModel _viewModel;
        private PMAlignToolResultInfoViewModel _infoViewModel = new PMAlignToolResultInfoViewModel();
        public PMAlignControl _pmAlignControl = new PMAlignControl();

        public PMAlignToolResultControl(PM2dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PMAlignToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _pmAlignControl, _pmAlignControl.SearchRegionRectangle);
            ShowInfoList(_infoViewModel.Results);
            _pmAlignControl.SearchRegionRectangle.DataChanged += (name, value) =>
            {
                // The value must arrive as a boxed double; it is unboxed and then truncated to
                // int, so 12.7 becomes 12. Names other than these four are ignored.
                if (name == "TopLeftX") Tool.MatchROI.X = (int)(double)value;
                else if (name == "TopLeftY") Tool.MatchROI.Y = (int)(double)value;
                else if (name == "RectWidth") Tool.MatchROI.W = (int)(double)value;
                else if (name == "RectHeight") Tool.MatchROI.H = (int)(double)value;
            };
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            if (Tool.MatchROI != null) _pmAlignControl.Init(Tool.MatchROI);
            // The rows are cleared before the null check, so a run without results leaves an empty
            // list.
            _infoViewModel.Results.Clear();
            if (Tool.Results == null) return;
            _pmAlignControl.UpdateResult(Tool.Results);
            for (int i = 0; i < Tool.Results.Count; i++)
            {
                var r = Tool.Results[i];
                // ID is the match's index in Tool.Results, starting at 0.
                _infoViewModel.Results.Add(new PMAlignToolResultModel()
                {
                    ID = i, Score = r.Score, Scale = r.Scale, Angle = r.Angle, FineCoef = r.FineCoef, AnchorX = r.Anchor.X, AnchorY = r.Anchor.Y,
                    X = r.RRect.Center.X, Y = r.RRect.Center.Y, W = r.RRect.Size.Width, H = r.RRect.Size.Height, AngleR = r.RRect.Angle
                });
            }
        }
    }
}
