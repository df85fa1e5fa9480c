/*
 * Shows the result of a 3D cylinder extraction. The viewport draws a gray mesh and a point set
 * from a view model built over the tool. The info panel lists the cylinder's pose as three Euler
 * components and three translation components, plus its radius and height.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Extract3dCylinderToolResultControl : ToolResultControl
    {
        private Extract3dCylinderTool Tool;
        private Extract3dCylinderToolResultViewModel _viewModel;
        private Extract3dCylinderToolResultInfoViewModel _infoViewModel = new Extract3dCylinderToolResultInfoViewModel();

        public Extract3dCylinderToolResultControl(Extract3dCylinderTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Extract3dCylinderToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddPoints(_viewModel, "Points", "CustomPointMaterial");
            // The eight names here match the eight properties set in UpdateResultInfo, so a name
            // added here needs a matching assignment there to show a value.
            ShowInfo(_infoViewModel, "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "Radius", "Height");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no cylinder the method returns early, so the eight info values keep whatever
            // the previous run left in them.
            if (Tool.Cylinder == null) return;
            _infoViewModel.EulerX = Tool.Cylinder.Pose.Euler.X;
            _infoViewModel.EulerY = Tool.Cylinder.Pose.Euler.Y;
            _infoViewModel.EulerZ = Tool.Cylinder.Pose.Euler.Z;
            _infoViewModel.TranslationX = Tool.Cylinder.Pose.Translation.X;
            _infoViewModel.TranslationY = Tool.Cylinder.Pose.Translation.Y;
            _infoViewModel.TranslationZ = Tool.Cylinder.Pose.Translation.Z;
            _infoViewModel.Radius = Tool.Cylinder.Radius;
            _infoViewModel.Height = Tool.Cylinder.Height;
        }
    }
}
