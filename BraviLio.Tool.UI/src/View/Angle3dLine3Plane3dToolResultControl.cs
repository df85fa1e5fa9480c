/*
 * Displays a 3D line-to-plane angle result: the constructor builds a viewport from the result view
 * model with two red point markers, a light-gray plane mesh and the line, plus an info panel
 * showing Angle.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Angle3dLine3Plane3dToolResultControl : ToolResultControl
    {
        private Angle3dLine3Plane3dTool Tool;
        private Angle3dLine3Plane3dToolResultViewModel _viewModel;
        private Angle3dLine3Plane3dToolResultInfoViewModel _infoViewModel = new Angle3dLine3Plane3dToolResultInfoViewModel();

        public Angle3dLine3Plane3dToolResultControl(Angle3dLine3Plane3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Angle3dLine3Plane3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // Both markers share the PointModel mesh and differ only in their transform.
            AddMesh(_viewModel, "PointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddLine(_viewModel, "LineModel");
            ShowInfo(_infoViewModel, "Angle");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // The angle is copied only here, so the info panel changes when UpdateResultInfo runs,
            // not on an image refresh.
            _infoViewModel.Angle = Tool.Angle;
        }
    }
}
