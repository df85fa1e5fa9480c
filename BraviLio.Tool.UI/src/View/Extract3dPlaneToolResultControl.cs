/*
 * Shows the result of the plane extraction tool. The constructor builds a 3D viewport with a
 * light-gray mesh and a point set, and an info panel for the plane's A, B, C and D.
 * UpdateResultImage refreshes the view model, and UpdateResultInfo copies the plane's four
 * coefficients into the info view model.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Extract3dPlaneToolResultControl : ToolResultControl
    {
        private Extract3dPlaneTool Tool;
        private Extract3dPlaneToolResultViewModel _viewModel;
        private Extract3dPlaneToolResultInfoViewModel _infoViewModel = new Extract3dPlaneToolResultInfoViewModel();

        public Extract3dPlaneToolResultControl(Extract3dPlaneTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Extract3dPlaneToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddPoints(_viewModel, "Points", "CustomPointMaterial");
            ShowInfo(_infoViewModel, "A", "B", "C", "D");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no plane, the method returns at once and A to D keep their previous values.
            if (Tool.Plane == null) return;
            _infoViewModel.A = Tool.Plane.A;
            _infoViewModel.B = Tool.Plane.B;
            _infoViewModel.C = Tool.Plane.C;
            _infoViewModel.D = Tool.Plane.D;
        }
    }
}
