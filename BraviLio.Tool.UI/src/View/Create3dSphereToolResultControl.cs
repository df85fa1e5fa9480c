/*
 * Displays a sphere from Create3dSphereTool as a light-gray mesh. The info panel shows the
 * sphere's center coordinates and radius from ResultSphere.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dSphereToolResultControl : ToolResultControl
    {
        private Create3dSphereTool Tool;
        private Create3dSphereToolResultViewModel _viewModel;
        private Create3dSphereToolResultInfoViewModel _infoViewModel = new Create3dSphereToolResultInfoViewModel();

        public Create3dSphereToolResultControl(Create3dSphereTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dSphereToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            ShowInfo(_infoViewModel, "X", "Y", "Z", "Radius");
        }

        public override void UpdateResultImage()
        {
            // This view model refreshes through UpdateSphere, whereas the other 3D result view
            // models in this set use Update.
            _viewModel.UpdateSphere();
        }

        public override void UpdateResultInfo()
        {
            // A missing sphere leaves the panel showing its last center and radius.
            if (Tool.ResultSphere == null) return;
            _infoViewModel.X = Tool.ResultSphere.Center.X;
            _infoViewModel.Y = Tool.ResultSphere.Center.Y;
            _infoViewModel.Z = Tool.ResultSphere.Center.Z;
            _infoViewModel.Radius = Tool.ResultSphere.Radius;
        }
    }
}
