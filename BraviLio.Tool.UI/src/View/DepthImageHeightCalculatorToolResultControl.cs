/*
 * Shows the input depth image with an editable search-region overlay for
 * DepthImageHeightCalculatorTool. The overlay's rectangle shape is bound to the tool's RoiRRect
 * through EditRRect. UpdateResultInfo reloads the overlay from RoiRRect and fills the info panel
 * with the height statistics from Tool.Result. The ROI reload and the statistics are independent,
 * so the region appears even before any result exists.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DepthImageHeightCalculatorToolResultControl : ToolResultControl
    {
        private DepthImageHeightCalculatorTool Tool;
        private DepthImageHeightCalculatorToolResultViewModel _viewModel;
        private DepthImageHeightCalculatorToolResultInfoViewModel _infoViewModel = new DepthImageHeightCalculatorToolResultInfoViewModel();
        public RangeImageROIControl _roiControl = new RangeImageROIControl();

        public DepthImageHeightCalculatorToolResultControl(DepthImageHeightCalculatorTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DepthImageHeightCalculatorToolResultViewModel(tool);
            // The search-region rectangle is passed separately from the overlay so it can be used
            // as its own editable shape.
            ShowImage(_viewModel, "MainImage", _roiControl, _roiControl.SearchRegionRectangle);
            ShowInfo(_infoViewModel, "StdDevMult", "Mean", "Median", "Minimum", "Maximum", "LowTail", "HighTail", "MeanPlusStdDevMult",
                "NumRegionBoundingBoxPixels", "NumCarePixels", "NumUsedPixels");
            // The getter reads Tool.RoiRRect each time it is invoked, so replacing that object on
            // the tool takes effect without rebuilding this control.
            EditRRect(_roiControl.SearchRegionRectangle, () => Tool.RoiRRect);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputDepthImage);
        }

        public override void UpdateResultInfo()
        {
            // The ROI is loaded whenever it exists, regardless of whether a result has been
            // computed.
            if (Tool.RoiRRect != null) _roiControl.Init(Tool.RoiRRect);
            // Tool.Result is read once into a local, so every field below comes from the same
            // result object.
            var result = Tool.Result;
            if (result == null) return;
            // StdDevMult is the tool's own setting, not a result value. It is shown next to
            // MeanPlusStdDevMult so the two can be compared.
            _infoViewModel.StdDevMult = Tool.StdDevMult;
            _infoViewModel.Mean = result.Mean;
            _infoViewModel.Median = result.Median;
            _infoViewModel.Minimum = result.Minimum;
            _infoViewModel.Maximum = result.Maximum;
            _infoViewModel.LowTail = result.LowTail;
            _infoViewModel.HighTail = result.HighTail;
            _infoViewModel.MeanPlusStdDevMult = result.MeanPlusStdDevMult;
            _infoViewModel.NumRegionBoundingBoxPixels = result.NumRegionBoundingBoxPixels;
            _infoViewModel.NumCarePixels = result.NumCarePixels;
            _infoViewModel.NumUsedPixels = result.NumUsedPixels;
        }
    }
}
