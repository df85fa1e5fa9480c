/*
 * Displays an oriented box from CreateOrientedBoundingBoxTool as one light-gray mesh in a
 * viewport. The info panel shows the box's pose, as Euler angles and translation, and its three
 * size components. UpdateResultImage refreshes the view model that drives the mesh.
 * UpdateResultInfo copies numbers from ResultOrientedBoundingBox.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateOrientedBoundingBoxToolResultControl : ToolResultControl
    {
        private CreateOrientedBoundingBoxTool Tool;
        private CreateOrientedBoundingBoxToolResultViewModel _viewModel;
        private CreateOrientedBoundingBoxToolResultInfoViewModel _infoViewModel = new CreateOrientedBoundingBoxToolResultInfoViewModel();

        public CreateOrientedBoundingBoxToolResultControl(CreateOrientedBoundingBoxTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateOrientedBoundingBoxToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            // There are nine fields: three Euler angles, three translation components, then width,
            // height and depth. Each name must match a property set in UpdateResultInfo.
            ShowInfo(_infoViewModel, "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "SizeWidth", "SizeHeight", "SizeDepth");
        }

        public override void UpdateResultImage()
        {
            // Only the 3D view model is refreshed here. The numeric panel is refreshed in
            // UpdateResultInfo.
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // All nine fields are assigned together only when a box exists. Otherwise the method
            // returns early and the panel keeps its last values.
            if (Tool.ResultOrientedBoundingBox == null) return;
            _infoViewModel.EulerX = Tool.ResultOrientedBoundingBox.Pose.Euler.X;
            _infoViewModel.EulerY = Tool.ResultOrientedBoundingBox.Pose.Euler.Y;
            _infoViewModel.EulerZ = Tool.ResultOrientedBoundingBox.Pose.Euler.Z;
            _infoViewModel.TranslationX = Tool.ResultOrientedBoundingBox.Pose.Translation.X;
            _infoViewModel.TranslationY = Tool.ResultOrientedBoundingBox.Pose.Translation.Y;
            _infoViewModel.TranslationZ = Tool.ResultOrientedBoundingBox.Pose.Translation.Z;
            _infoViewModel.SizeWidth = Tool.ResultOrientedBoundingBox.Size.Width;
            _infoViewModel.SizeHeight = Tool.ResultOrientedBoundingBox.Size.Height;
            _infoViewModel.SizeDepth = Tool.ResultOrientedBoundingBox.Size.Depth;
        }
    }
}
