/*
 * Displays an infinite 3D line from Create3dLineTool using the same layout as the segment view:
 * two red endpoint meshes plus a line model. The info panel shows a point on the line and its
 * direction vector, both read from ResultLine3d.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dLineToolResultControl : ToolResultControl
    {
        private Create3dLineTool Tool;
        private Create3dLineToolResultViewModel _viewModel;
        private Create3dLineToolResultInfoViewModel _infoViewModel = new Create3dLineToolResultInfoViewModel();

        public Create3dLineToolResultControl(Create3dLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dLineToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "StartPointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "EndPointModel", "EndPointTransform", PhongMaterials.Red);
            AddLine(_viewModel, "LineModel");
            // X, Y and Z receive the line's Point, while VX, VY and VZ receive its Vector, as
            // UpdateResultInfo shows.
            ShowInfo(_infoViewModel, "X", "Y", "Z", "VX", "VY", "VZ");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // The panel is filled only once the tool holds a line. Until then, earlier values stay
            // visible.
            if (Tool.ResultLine3d == null) return;
            _infoViewModel.X = Tool.ResultLine3d.Point.X;
            _infoViewModel.Y = Tool.ResultLine3d.Point.Y;
            _infoViewModel.Z = Tool.ResultLine3d.Point.Z;
            _infoViewModel.VX = Tool.ResultLine3d.Vector.X;
            _infoViewModel.VY = Tool.ResultLine3d.Vector.Y;
            _infoViewModel.VZ = Tool.ResultLine3d.Vector.Z;
        }
    }
}
