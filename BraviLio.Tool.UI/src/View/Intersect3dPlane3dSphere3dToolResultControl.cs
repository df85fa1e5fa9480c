/*
 * Shows a plane intersecting a sphere. Two light-gray meshes go into the viewport, and the info
 * panel shows the intersection mode and the resulting 3D circle as Euler angles, translation and
 * radius. UpdateResultImage refreshes the view model, and UpdateResultInfo reads these values from
 * the tool.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Intersect3dPlane3dSphere3dToolResultControl : ToolResultControl
    {
        private Intersect3dPlane3dSphere3dTool Tool;
        private Intersect3dPlane3dSphere3dToolResultViewModel _viewModel;
        private Intersect3dPlane3dSphere3dToolResultInfoViewModel _infoViewModel = new Intersect3dPlane3dSphere3dToolResultInfoViewModel();

        public Intersect3dPlane3dSphere3dToolResultControl(Intersect3dPlane3dSphere3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Intersect3dPlane3dSphere3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "SModel", "SModelTransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            ShowInfo(_infoViewModel, "IntersectMode", "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "Radius");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no circle, the panel keeps its earlier values, including the intersection mode.
            if (Tool.Circle3d == null) return;
            // The mode is shown as the text from ToString, not as a number.
            _infoViewModel.IntersectMode = Tool.IntersectMode.ToString();
            _infoViewModel.EulerX = Tool.Circle3d.Pose.Euler.X;
            _infoViewModel.EulerY = Tool.Circle3d.Pose.Euler.Y;
            _infoViewModel.EulerZ = Tool.Circle3d.Pose.Euler.Z;
            _infoViewModel.TranslationX = Tool.Circle3d.Pose.Translation.X;
            _infoViewModel.TranslationY = Tool.Circle3d.Pose.Translation.Y;
            _infoViewModel.TranslationZ = Tool.Circle3d.Pose.Translation.Z;
            _infoViewModel.Radius = Tool.Circle3d.Radius;
        }
    }
}
