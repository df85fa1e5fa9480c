/*
 * Shows a point cloud crop in a 3D viewport: a light gray mesh from the Model property, the input
 * points and the output points, each point set with its own material property. Only the scene
 * refreshes; there is no info to list.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudCropToolResultControl : ToolResultControl
    {
        private PointCloudCropTool Tool;
        private PointCloudCropToolResultViewModel _viewModel;

        public PointCloudCropToolResultControl(PointCloudCropTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudCropToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddPoints(_viewModel, "InputPoints", "InputCustomPointMaterial");
            AddPoints(_viewModel, "OutputPoints", "OutputCustomPointMaterial");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
