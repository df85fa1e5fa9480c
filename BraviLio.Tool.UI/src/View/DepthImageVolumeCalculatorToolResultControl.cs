/*
 * Shows the input depth image with a search-region overlay for DepthImageVolumeCalculatorTool and
 * reports a single volume figure. Unlike the other depth tools here, the region's rectangle edits
 * are applied by hand to the tool's integer RoiRect fields. UpdateResultInfo sends RoiRect back to
 * the overlay and sets the volume.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DepthImageVolumeCalculatorToolResultControl : ToolResultControl
    {
        private DepthImageVolumeCalculatorTool Tool;
        private DepthImageVolumeCalculatorToolResultViewModel _viewModel;
        private DepthImageVolumeCalculatorToolResultInfoViewModel _infoViewModel = new DepthImageVolumeCalculatorToolResultInfoViewModel();
        public RangeImageROIControl _roiControl = new RangeImageROIControl();

        public DepthImageVolumeCalculatorToolResultControl(DepthImageVolumeCalculatorTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DepthImageVolumeCalculatorToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _roiControl, _roiControl.SearchRegionRectangle);
            ShowInfo(_infoViewModel, "Volume");
            // The handler does nothing when the tool has no RoiRect. Any name other than the four
            // listed is ignored.
            _roiControl.SearchRegionRectangle.DataChanged += (name, value) =>
            {
                if (Tool.RoiRect == null) return;
                // The value is unboxed as double and then truncated toward zero. For example, 12.7
                // becomes 12 and -0.5 becomes 0. CenterX and CenterY are written to RoiRect.X and
                // RoiRect.Y.
                if (name == "CenterX") Tool.RoiRect.X = (int)(double)value;
                else if (name == "CenterY") Tool.RoiRect.Y = (int)(double)value;
                else if (name == "RectWidth") Tool.RoiRect.W = (int)(double)value;
                else if (name == "RectHeight") Tool.RoiRect.H = (int)(double)value;
            };
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputDepthImage);
        }

        public override void UpdateResultInfo()
        {
            // Init takes the four integer fields in the order X, Y, W, H.
            if (Tool.RoiRect != null) _roiControl.Init(Tool.RoiRect.X, Tool.RoiRect.Y, Tool.RoiRect.W, Tool.RoiRect.H);
            // When there is no result the volume is set to 0, so stale values are cleared here,
            // unlike the early returns in the other result controls.
            _infoViewModel.Volume = Tool.Result?.Volume ?? 0;
        }
    }
}
