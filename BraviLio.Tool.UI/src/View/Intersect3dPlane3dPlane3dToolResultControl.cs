/*
 * Shows two planes and their line of intersection. The viewport draws one mesh twice, placed by
 * the plane A and plane B transforms, and the info panel lists the flag together with the line's
 * point and direction vector.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Intersect3dPlane3dPlane3dToolResultControl : ToolResultControl
    {
        private Intersect3dPlane3dPlane3dTool Tool;
        private Intersect3dPlane3dPlane3dToolResultViewModel _viewModel;
        private Intersect3dPlane3dPlane3dToolResultInfoViewModel _infoViewModel = new Intersect3dPlane3dPlane3dToolResultInfoViewModel();

        public Intersect3dPlane3dPlane3dToolResultControl(Intersect3dPlane3dPlane3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Intersect3dPlane3dPlane3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // Both planes share the Model mesh, and only the transform differs.
            AddMesh(_viewModel, "Model", "ModelATransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "Model", "ModelBTransform", PhongMaterials.LightGray);
            ShowInfo(_infoViewModel, "Intersects", "X", "Y", "Z", "VX", "VY", "VZ");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // With no line, the panel keeps its earlier values.
            if (Tool.Line == null) return;
            _infoViewModel.Intersects = Tool.IsIntersected.ToString();
            _infoViewModel.X = Tool.Line.Point.X;
            _infoViewModel.Y = Tool.Line.Point.Y;
            _infoViewModel.Z = Tool.Line.Point.Z;
            // VX, VY and VZ are the line's Vector components; a line along the Z axis, for
            // example, gives 0, 0 and a nonzero VZ.
            _infoViewModel.VX = Tool.Line.Vector.X;
            _infoViewModel.VY = Tool.Line.Vector.Y;
            _infoViewModel.VZ = Tool.Line.Vector.Z;
        }
    }
}
