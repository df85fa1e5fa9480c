/*
 * Displays the cylinder produced by Create3dCylinderTool. The constructor hands a view model to
 * the base viewport and adds one light-gray mesh bound to its Model and ModelTransform properties.
 * UpdateResultImage refreshes that view model. UpdateResultInfo copies the cylinder's pose, radius
 * and height into the info panel. The two updates run independently of each other.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dCylinderToolResultControl : ToolResultControl
    {
        private Create3dCylinderTool Tool;
        private Create3dCylinderToolResultViewModel _viewModel;
        private Create3dCylinderToolResultInfoViewModel _infoViewModel = new Create3dCylinderToolResultInfoViewModel();

        public Create3dCylinderToolResultControl(Create3dCylinderTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dCylinderToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            // Each string names a property that UpdateResultInfo assigns on the info view model,
            // so renaming a property there means changing it here too.
            ShowInfo(_infoViewModel, "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "Radius", "Height");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no result, the method returns without assigning anything, so the panel keeps
            // whatever values it last held.
            if (Tool.ResultCylinder == null) return;
            _infoViewModel.EulerX = Tool.ResultCylinder.Pose.Euler.X;
            _infoViewModel.EulerY = Tool.ResultCylinder.Pose.Euler.Y;
            _infoViewModel.EulerZ = Tool.ResultCylinder.Pose.Euler.Z;
            _infoViewModel.TranslationX = Tool.ResultCylinder.Pose.Translation.X;
            _infoViewModel.TranslationY = Tool.ResultCylinder.Pose.Translation.Y;
            _infoViewModel.TranslationZ = Tool.ResultCylinder.Pose.Translation.Z;
            _infoViewModel.Radius = Tool.ResultCylinder.Radius;
            _infoViewModel.Height = Tool.ResultCylinder.Height;
        }
    }
}
