/*
 * Shows a plane intersecting a cylinder. Two light-gray meshes go into the viewport, and the info
 * panel shows the intersection flag and the resulting 3D circle as Euler angles, translation and
 * radius. UpdateResultImage refreshes the view model, and UpdateResultInfo reads the circle's
 * pose.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Intersect3dPlane3dCylinder3dToolResultControl : ToolResultControl
    {
        private Intersect3dPlane3dCylinder3dTool Tool;
        private Intersect3dPlane3dCylinder3dToolResultViewModel _viewModel;
        private Intersect3dPlane3dCylinder3dToolResultInfoViewModel _infoViewModel = new Intersect3dPlane3dCylinder3dToolResultInfoViewModel();

        public Intersect3dPlane3dCylinder3dToolResultControl(Intersect3dPlane3dCylinder3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Intersect3dPlane3dCylinder3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "ModelCylinder", "ModelCylinderTransform", PhongMaterials.LightGray);
            ShowInfo(_infoViewModel, "Intersects", "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "Radius");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no circle, every value in the panel keeps its earlier value, including
            // Intersects.
            if (Tool.Circle3d == null) return;
            _infoViewModel.Intersects = Tool.IsIntersected.ToString();
            // The three Euler components, three translation components and the radius, plus the
            // flag, make up the eight names passed to ShowInfo.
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
