/*
 * Shows a point cloud bounding box result in a 3D viewport: the input points and two meshes, plus
 * a list of the oriented box's pose and size and the other box's min and max bounds.
 * UpdateResultImage asks the view model to refresh the scene. UpdateResultInfo copies the tool's
 * two boxes field by field.
 */
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class PointCloudBoundingBoxToolResultControl : ToolResultControl
    {
        private PointCloudBoundingBoxTool Tool;
        private PointCloudBoundingBoxToolResultViewModel _viewModel;
        private PointCloudBoundingBoxToolResultInfoViewModel _infoViewModel = new PointCloudBoundingBoxToolResultInfoViewModel();

        public PointCloudBoundingBoxToolResultControl(PointCloudBoundingBoxTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new PointCloudBoundingBoxToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // Both meshes bind the same Model property and differ only in their transform property
            // and material.
            AddMesh(_viewModel, "Model", "BoxModelTransform", _viewModel.BoxMaterial);
            AddMesh(_viewModel, "Model", "OrientedBoxModelTransform", _viewModel.OrientedBoxMaterial);
            AddPoints(_viewModel, "InputPoints", "CustomPointMaterial");
            // These are fifteen fields, the same ones UpdateResultInfo assigns and in the same
            // order: Euler angles, translation, size, then min and max bounds.
            ShowInfo(_infoViewModel, "EulerX", "EulerY", "EulerZ", "TranslationX", "TranslationY", "TranslationZ", "SizeWidth", "SizeHeight", "SizeDepth", "MinX", "MinY", "MinZ", "MaxX", "MaxY", "MaxZ");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no BoundingBox, the fields are left as they were.
            if (Tool.BoundingBox == null) return;
            _infoViewModel.EulerX = Tool.OrientedBoundingBox.Pose.Euler.X;
            _infoViewModel.EulerY = Tool.OrientedBoundingBox.Pose.Euler.Y;
            _infoViewModel.EulerZ = Tool.OrientedBoundingBox.Pose.Euler.Z;
            _infoViewModel.TranslationX = Tool.OrientedBoundingBox.Pose.Translation.X;
            _infoViewModel.TranslationY = Tool.OrientedBoundingBox.Pose.Translation.Y;
            _infoViewModel.TranslationZ = Tool.OrientedBoundingBox.Pose.Translation.Z;
            _infoViewModel.SizeWidth = Tool.OrientedBoundingBox.Size.Width;
            _infoViewModel.SizeHeight = Tool.OrientedBoundingBox.Size.Height;
            _infoViewModel.SizeDepth = Tool.OrientedBoundingBox.Size.Depth;
            // Min and max come from BoundingBox; every value above comes from OrientedBoundingBox.
            _infoViewModel.MinX = Tool.BoundingBox.MinBound.X;
            _infoViewModel.MinY = Tool.BoundingBox.MinBound.Y;
            _infoViewModel.MinZ = Tool.BoundingBox.MinBound.Z;
            _infoViewModel.MaxX = Tool.BoundingBox.MaxBound.X;
            _infoViewModel.MaxY = Tool.BoundingBox.MaxBound.Y;
            _infoViewModel.MaxZ = Tool.BoundingBox.MaxBound.Z;
        }
    }
}
