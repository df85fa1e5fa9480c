/*
 * Shows a package measurement result: the input depth image with a result overlay, and a result
 * list. UpdateResultImage refreshes the depth and color images. UpdateResultInfo resets the
 * overlay and, when the result has a vector, passes it to both the overlay and the list view
 * model.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PackageMeasureToolResultControl : ToolResultControl
    {
        private PackageMeasureTool Tool;
        private PackageMeasureToolResultViewModel _viewModel;
        private PackageMeasureToolResultInfoViewModel _infoViewModel = new PackageMeasureToolResultInfoViewModel();
        public PackageMeasureResultControl _packageMeasureResultControl = new PackageMeasureResultControl();

        public PackageMeasureToolResultControl(PackageMeasureTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PackageMeasureToolResultViewModel(tool);
            ShowImage(_viewModel, "InputDepthImage", _packageMeasureResultControl);
            ShowInfoList(_infoViewModel.ResultList);
        }

        public override void UpdateResultImage()
        {
            _viewModel.InputDepthImage = EditorImage(Tool.InputDepthImage);
            // A missing color image leaves InputColorImage null.
            _viewModel.InputColorImage = Tool.InputColorImage?.ToBitmapSource();
        }

        public override void UpdateResultInfo()
        {
            // Init runs before the null check, so the overlay is reset even when there is no
            // result vector.
            _packageMeasureResultControl.Init();
            if (Tool.Result?.Vec == null) return;
            _packageMeasureResultControl.UpdateResult(Tool.Result.Vec);
            _infoViewModel.UpdateResult(Tool.Result.Vec);
        }
    }
}
