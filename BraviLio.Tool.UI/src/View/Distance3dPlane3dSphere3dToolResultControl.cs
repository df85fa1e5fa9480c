/*
 * Shows a 3D plane-to-sphere distance result. Two light-gray meshes from the view model fill the
 * viewport, and an info view model shows the distance. UpdateResultImage refreshes the meshes
 * through the view model, while UpdateResultInfo copies Tool.Distance into the info view model,
 * which is created with the field rather than in the constructor.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPlane3dSphere3dToolResultControl : ToolResultControl
    {
        private Distance3dPlane3dSphere3dTool Tool;
        private Distance3dPlane3dSphere3dToolResultViewModel _viewModel;
        private Distance3dPlane3dSphere3dToolResultInfoViewModel _infoViewModel = new Distance3dPlane3dSphere3dToolResultInfoViewModel();

        public Distance3dPlane3dSphere3dToolResultControl(Distance3dPlane3dSphere3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dPlane3dSphere3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "SModel", "SModelTransform", PhongMaterials.LightGray);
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
