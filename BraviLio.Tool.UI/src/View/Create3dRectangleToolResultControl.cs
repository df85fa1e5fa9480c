/*
 * Displays a 3D rectangle from Create3dRectangleTool. Its outline is drawn as line geometry placed
 * by a model transform. The info panel shows the rectangle's pose, as Euler angles plus
 * translation, and its width and height. The file needs no HelixToolkit import because no Phong
 * material is passed.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dRectangleToolResultControl : ToolResultControl
    {
        private Create3dRectangleTool Tool;
        private Create3dRectangleToolResultViewModel _viewModel;
        private Create3dRectangleToolResultInfoViewModel _infoViewModel = new Create3dRectangleToolResultInfoViewModel();

        public Create3dRectangleToolResultControl(Create3dRectangleTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dRectangleToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // Unlike the meshes in the other 3D views, the rectangle goes through AddLine with the
            // named transform argument, so ModelTransform positions the line model.
            AddLine(_viewModel, "Model", transform: "ModelTransform");
            ShowInfo(_infoViewModel, "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "Width", "Height");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // The pose angles, translation and size are copied only when a rectangle exists.
            // Otherwise the previous panel values remain.
            if (Tool.ResultRectangle3d == null) return;
            _infoViewModel.EulerX = Tool.ResultRectangle3d.Pose.Euler.X;
            _infoViewModel.EulerY = Tool.ResultRectangle3d.Pose.Euler.Y;
            _infoViewModel.EulerZ = Tool.ResultRectangle3d.Pose.Euler.Z;
            _infoViewModel.TranslationX = Tool.ResultRectangle3d.Pose.Translation.X;
            _infoViewModel.TranslationY = Tool.ResultRectangle3d.Pose.Translation.Y;
            _infoViewModel.TranslationZ = Tool.ResultRectangle3d.Pose.Translation.Z;
            _infoViewModel.Width = Tool.ResultRectangle3d.Size.Width;
            _infoViewModel.Height = Tool.ResultRectangle3d.Size.Height;
        }
    }
}
