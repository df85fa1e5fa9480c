/*
 * Shows a 3D point-to-oriented-bounding-box distance result. The viewport gets a red point mesh
 * and a gray box mesh from a view model built over the tool, and an info view model shows the
 * distance. The info view model is a field initializer, so it exists before the base constructor
 * runs and before ShowInfo receives it.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dOrientedBoundingBox3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dOrientedBoundingBox3dTool Tool;
        private Distance3dPoint3dOrientedBoundingBox3dToolResultViewModel _viewModel;
        private Distance3dPoint3dOrientedBoundingBox3dToolResultInfoViewModel _infoViewModel = new Distance3dPoint3dOrientedBoundingBox3dToolResultInfoViewModel();

        public Distance3dPoint3dOrientedBoundingBox3dToolResultControl(Distance3dPoint3dOrientedBoundingBox3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dPoint3dOrientedBoundingBox3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "PointModel", "PointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            ShowInfo(_infoViewModel, "Distance");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            _infoViewModel.Distance = Tool.Distance;
        }
    }
}
