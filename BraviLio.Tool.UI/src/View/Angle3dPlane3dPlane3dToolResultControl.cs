/*
 * Displays the angle between two 3D planes as two light-gray meshes in a viewport, with an info
 * panel showing Angle.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Angle3dPlane3dPlane3dToolResultControl : ToolResultControl
    {
        private Angle3dPlane3dPlane3dTool Tool;
        private Angle3dPlane3dPlane3dToolResultViewModel _viewModel;
        private Angle3dPlane3dPlane3dToolResultInfoViewModel _infoViewModel = new Angle3dPlane3dPlane3dToolResultInfoViewModel();

        public Angle3dPlane3dPlane3dToolResultControl(Angle3dPlane3dPlane3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Angle3dPlane3dPlane3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // One Model mesh is drawn twice, positioned by ModelATransform and ModelBTransform.
            AddMesh(_viewModel, "Model", "ModelATransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "Model", "ModelBTransform", PhongMaterials.LightGray);
            ShowInfo(_infoViewModel, "Angle");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // Only the angle is pushed to the info panel here; the meshes change only through
            // UpdateResultImage.
            _infoViewModel.Angle = Tool.Angle;
        }
    }
}
