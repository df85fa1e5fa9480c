/*
 * Shows a 3D line against a sphere. The viewport holds red start and end markers, a light-gray
 * sphere mesh and the line, and the info panel lists the intersection count and the coordinates of
 * two points. UpdateResultImage refreshes the view model, and UpdateResultInfo copies the tool's
 * values.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Intersect3dLine3dSphere3dToolResultControl : ToolResultControl
    {
        private Intersect3dLine3dSphere3dTool Tool;
        private Intersect3dLine3dSphere3dToolResultViewModel _viewModel;
        private Intersect3dLine3dSphere3dToolResultInfoViewModel _infoViewModel = new Intersect3dLine3dSphere3dToolResultInfoViewModel();

        public Intersect3dLine3dSphere3dToolResultControl(Intersect3dLine3dSphere3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Intersect3dLine3dSphere3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "StartPointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "SphereModel", "SphereModelTransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "EndPointModel", "EndPointTransform", PhongMaterials.Red);
            AddLine(_viewModel, "LineModel");
            ShowInfo(_infoViewModel, "IntersectionPointNumber", "X0", "Y0", "Z0", "X1", "Y1", "Z1");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // Only Point1 is checked here; with no Point1, the panel keeps its previous values.
            if (Tool.Point1 == null) return;
            _infoViewModel.IntersectionPointNumber = Tool.IntersectionPointNumber;
            // Both points are copied whatever IntersectionPointNumber says, so X1, Y1 and Z1 show
            // whatever Point2 holds even when the count is lower.
            _infoViewModel.X0 = Tool.Point1.X;
            _infoViewModel.Y0 = Tool.Point1.Y;
            _infoViewModel.Z0 = Tool.Point1.Z;
            _infoViewModel.X1 = Tool.Point2.X;
            _infoViewModel.Y1 = Tool.Point2.Y;
            _infoViewModel.Z1 = Tool.Point2.Z;
        }
    }
}
