/*
 * Displays the angle between two 3D lines: four red point markers (start and end of each line) and
 * the two lines in a viewport, plus an info panel showing Angle; image and info are refreshed by
 * separate calls.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Angle3dLine3dLine3dToolResultControl : ToolResultControl
    {
        private Angle3dLine3dLine3dTool Tool;
        private Angle3dLine3dLine3dToolResultViewModel _viewModel;
        private Angle3dLine3dLine3dToolResultInfoViewModel _infoViewModel = new Angle3dLine3dLine3dToolResultInfoViewModel();

        public Angle3dLine3dLine3dToolResultControl(Angle3dLine3dLine3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Angle3dLine3dLine3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // All four markers reuse one PointModel mesh, each placed by its own transform.
            AddMesh(_viewModel, "PointModel", "StartPoint1Transform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "StartPoint2Transform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPoint1Transform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPoint2Transform", PhongMaterials.Red);
            // Each line takes its colour from its own view-model property.
            AddLine(_viewModel, "Line1Model", "Line1Color");
            AddLine(_viewModel, "Line2Model", "Line2Color");
            ShowInfo(_infoViewModel, "Angle");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            _infoViewModel.Angle = Tool.Angle;
        }
    }
}
