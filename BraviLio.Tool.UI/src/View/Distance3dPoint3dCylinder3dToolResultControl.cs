/*
 * Shows a 3D point-to-cylinder distance result. The viewport holds a red mesh placed by
 * PointTransform and a gray cylinder mesh, both taken from a view model built over the tool, and
 * an info panel shows the distance. Refreshing the image and refreshing the distance are separate
 * calls, and the distance is read straight from the tool each time.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dCylinder3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dCylinder3dTool Tool;
        private Distance3dPoint3dCylinder3dToolResultViewModel _viewModel;
        private Distance3dPoint3dCylinder3dToolResultInfoViewModel _infoViewModel = new Distance3dPoint3dCylinder3dToolResultInfoViewModel();

        public Distance3dPoint3dCylinder3dToolResultControl(Distance3dPoint3dCylinder3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dPoint3dCylinder3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "PointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "CylinderModel", "CylinderTransform", PhongMaterials.LightGray);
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
