/*
 * Shows where a 3D line meets another shape. Red markers sit at the line's start and end, a
 * light-gray mesh is added, and the line is drawn. UpdateResultImage refreshes the view model, and
 * UpdateResultInfo fills the intersection flag, count and point.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Intersect3dLine3dPlane3dToolResultControl : ToolResultControl
    {
        private Intersect3dLine3dPlane3dTool Tool;
        private Intersect3dLine3dPlane3dToolResultViewModel _viewModel;
        private Intersect3dLine3dPlane3dToolResultInfoViewModel _infoViewModel = new Intersect3dLine3dPlane3dToolResultInfoViewModel();

        public Intersect3dLine3dPlane3dToolResultControl(Intersect3dLine3dPlane3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Intersect3dLine3dPlane3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // One PointModel serves both markers, each placed by its own transform.
            AddMesh(_viewModel, "PointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddLine(_viewModel, "LineModel");
            ShowInfo(_infoViewModel, "NumPionts", "Intersects", "X", "Y", "Z");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Point == null) return;
            // The count is 1 when IsIntersected is true and 0 otherwise, and the point's
            // coordinates are copied either way.
            _infoViewModel.NumPionts = Tool.IsIntersected ? 1 : 0;
            _infoViewModel.Intersects = Tool.IsIntersected.ToString();
            _infoViewModel.X = Tool.Point.X;
            _infoViewModel.Y = Tool.Point.Y;
            _infoViewModel.Z = Tool.Point.Z;
        }
    }
}
