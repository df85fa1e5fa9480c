using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// Shows the input depth image with an editable search region for DepthImagePlaneEstimatorTool.
    /// The panel reports the fitted plane's statistics and its normal vector. The overlay rectangle
    /// is bound to Tool.RoiRRect through EditRRect. UpdateResultInfo reloads the region, then
    /// copies the scalar results and, when present, the normal.
    /// </summary>
    public class DepthImagePlaneEstimatorToolResultControl : ToolResultControl
    {
        private DepthImagePlaneEstimatorTool Tool;
        private DepthImagePlaneEstimatorToolResultViewModel _viewModel;
        private DepthImagePlaneEstimatorToolResultInfoViewModel _infoViewModel = new DepthImagePlaneEstimatorToolResultInfoViewModel();
        public RangeImageROIControl _roiControl = new RangeImageROIControl();

        public DepthImagePlaneEstimatorToolResultControl(DepthImagePlaneEstimatorTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DepthImagePlaneEstimatorToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _roiControl, _roiControl.SearchRegionRectangle);
            ShowInfo(_infoViewModel, "Num", "RMSE", "OffSet", "X", "Y", "Z", "Tilt", "Rotation");
            // The lambda looks up RoiRRect on the tool whenever it is called, rather than holding
            // the object current at construction.
            EditRRect(_roiControl.SearchRegionRectangle, () => Tool.RoiRRect);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputDepthImage);
        }

        public override void UpdateResultInfo()
        {
            // The region is shown whenever the tool has one, even without a result.
            if (Tool.RoiRRect != null) _roiControl.Init(Tool.RoiRRect);
            // The result is read once so all the fields come from a single result object.
            var result = Tool.Result;
            if (result == null) return;
            _infoViewModel.Num = result.Num;
            _infoViewModel.RMSE = result.RMSE;
            _infoViewModel.OffSet = result.OffSet;
            _infoViewModel.Tilt = result.Tilt;
            _infoViewModel.Rotation = result.Rotation;
            // The scalar fields above are already written when Normal is null. In that case only
            // X, Y and Z keep their earlier values.
            if (result.Normal == null) return;
            _infoViewModel.X = result.Normal.X;
            _infoViewModel.Y = result.Normal.Y;
            _infoViewModel.Z = result.Normal.Z;
        }
    }
}
