/*
 * Shows the intersection of two 3D lines. The viewport holds four red point markers for the start
 * and end of each line, plus both lines in their own colors. UpdateResultImage refreshes the view
 * model, and UpdateResultInfo fills in whether the lines meet and the point's coordinates.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Intersect3dLine3dLine3dToolResultControl : ToolResultControl
    {
        private Intersect3dLine3dLine3dTool Tool;
        private Intersect3dLine3dLine3dToolResultViewModel _viewModel;
        private Intersect3dLine3dLine3dToolResultInfoViewModel _infoViewModel = new Intersect3dLine3dLine3dToolResultInfoViewModel();

        public Intersect3dLine3dLine3dToolResultControl(Intersect3dLine3dLine3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Intersect3dLine3dLine3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // The same PointModel mesh is used for all four markers, and only the transform names
            // differ.
            AddMesh(_viewModel, "PointModel", "StartPoint1Transform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "StartPoint2Transform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPoint1Transform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPoint2Transform", PhongMaterials.Red);
            AddLine(_viewModel, "Line1Model", "Line1Color");
            AddLine(_viewModel, "Line2Model", "Line2Color");
            ShowInfo(_infoViewModel, "NumPionts", "Intersects", "X", "Y", "Z");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            if (Tool.Point == null) return;
            // NumPionts is 1 when IsIntersected is true and 0 otherwise, and X, Y and Z are copied
            // in both cases once Point is not null.
            _infoViewModel.NumPionts = Tool.IsIntersected ? 1 : 0;
            _infoViewModel.Intersects = Tool.IsIntersected.ToString();
            _infoViewModel.X = Tool.Point.X;
            _infoViewModel.Y = Tool.Point.Y;
            _infoViewModel.Z = Tool.Point.Z;
        }
    }
}
