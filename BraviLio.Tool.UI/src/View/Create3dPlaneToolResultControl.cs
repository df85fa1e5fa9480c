/*
 * Displays a plane from Create3dPlaneTool as one light-gray mesh in a viewport. The info panel
 * shows the plane's four coefficients, A to D, as stored on ResultPlane3d.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dPlaneToolResultControl : ToolResultControl
    {
        private Create3dPlaneTool Tool;
        private Create3dPlaneToolResultViewModel _viewModel;
        private Create3dPlaneToolResultInfoViewModel _infoViewModel = new Create3dPlaneToolResultInfoViewModel();

        public Create3dPlaneToolResultControl(Create3dPlaneTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dPlaneToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            // The coefficients are copied exactly as the result holds them. No scaling or
            // normalization happens here.
            ShowInfo(_infoViewModel, "A", "B", "C", "D");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // Without a plane the method returns before any assignment, leaving prior values
            // displayed.
            if (Tool.ResultPlane3d == null) return;
            _infoViewModel.A = Tool.ResultPlane3d.A;
            _infoViewModel.B = Tool.ResultPlane3d.B;
            _infoViewModel.C = Tool.ResultPlane3d.C;
            _infoViewModel.D = Tool.ResultPlane3d.D;
        }
    }
}
