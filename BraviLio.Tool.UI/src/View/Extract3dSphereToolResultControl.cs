/*
 * Shows the result of the sphere extraction tool in a 3D viewport that holds a light-gray mesh and
 * a point set. UpdateResultImage hands the refresh to the view model's UpdateSphere, and since no
 * info panel is built, UpdateResultInfo has nothing to fill.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Extract3dSphereToolResultControl : ToolResultControl
    {
        private Extract3dSphereTool Tool;
        private Extract3dSphereToolResultViewModel _viewModel;

        public Extract3dSphereToolResultControl(Extract3dSphereTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Extract3dSphereToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddPoints(_viewModel, "Points", "CustomPointMaterial");
        }

        public override void UpdateResultImage()
        {
            _viewModel.UpdateSphere();
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
