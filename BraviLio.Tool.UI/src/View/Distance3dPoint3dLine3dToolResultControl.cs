/*
 * Renders a 3D point-to-line distance result. A view model over the tool supplies a gray model
 * mesh, red start and end point meshes and a line, and an info view model holds the distance.
 * UpdateResultImage only asks the view model to rebuild the 3D scene, and UpdateResultInfo only
 * copies Tool.Distance, so neither call refreshes the other part.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dLine3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dLine3dTool Tool;
        private Distance3dPoint3dLine3dToolResultViewModel _viewModel;
        private Distance3dPoint3dLine3dToolResultInfoViewModel _infoViewModel = new Distance3dPoint3dLine3dToolResultInfoViewModel();

        public Distance3dPoint3dLine3dToolResultControl(Distance3dPoint3dLine3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dPoint3dLine3dToolResultViewModel(tool);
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
