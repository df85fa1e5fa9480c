/*
 * Displays caliper edge results over the input image with an editable rotated-rectangle region,
 * and lists each edge's score, position and contrast.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CaliperToolResultControl : ToolResultControl
    {
        private CaliperTool Tool;
        private CaliperToolResultViewModel _viewModel;
        private CaliperToolResultInfoViewModel _infoViewModel = new CaliperToolResultInfoViewModel();
        public CaliperControl _caliperControl = new CaliperControl();

        public CaliperToolResultControl(CaliperTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CaliperToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _caliperControl, _caliperControl.InputRectangle);
            ShowInfoList(_infoViewModel.Results);
            EditRRect(_caliperControl.InputRectangle, () => Tool.Region?.Region);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            var region = Tool.Region?.Region;
            // Without a region nothing is redrawn, and the result list keeps its old rows.
            if (region == null) return;
            _caliperControl.Init(region);
            // The list is cleared before the Results check, so a missing result set leaves an
            // empty list rather than stale rows.
            _infoViewModel.Results.Clear();
            if (Tool.Results == null) return;
            // When no expected edge model is set, SingleEdge is treated as true.
            _caliperControl.UpdateResult(Tool.Results, region.Angle, region.Size.Height, Tool.ExpectedEdgeModel?.SingleEdge ?? true);
            for (int i = 0; i < Tool.Results.Count; i++)
            {
                var edge = Tool.Results[i];
                // ID is the zero-based index in Results, so the first edge gets 0.
                _infoViewModel.Results.Add(new CaliperToolResultModel() { ID = i, Score = edge.Score, X = edge.Position.X, Y = edge.Position.Y, Contrast = edge.Contrast });
            }
        }
    }
}
