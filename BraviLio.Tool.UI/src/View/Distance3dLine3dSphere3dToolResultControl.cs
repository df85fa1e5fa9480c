/*
 * Renders a 3D line-to-sphere distance result. A view model built from the tool supplies a gray
 * main mesh, two red end-point meshes and a line for the viewport, while a separate info view
 * model carries the distance. The image and the info are refreshed by separate overrides, so both
 * must be called for both parts to be current.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dLine3dSphere3dToolResultControl : ToolResultControl
    {
        private Distance3dLine3dSphere3dTool Tool;
        private Distance3dLine3dSphere3dToolResultViewModel _viewModel;
        private Distance3dLine3dSphere3dToolResultInfoViewModel _infoViewModel = new Distance3dLine3dSphere3dToolResultInfoViewModel();

        public Distance3dLine3dSphere3dToolResultControl(Distance3dLine3dSphere3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dLine3dSphere3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "StartPointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "EndPointModel", "EndPointTransform", PhongMaterials.Red);
            AddLine(_viewModel, "LineModel");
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
