/*
 * Displays a 3D line segment from Create3dLineSegmentTool. It shows a red mesh for each endpoint
 * and a line joining them in a viewport. The info panel shows the start and end coordinates. The
 * view model drives the 3D drawing through Update. UpdateResultInfo fills the panel straight from
 * the tool's ResultLineSegment3d.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Create3dLineSegmentToolResultControl : ToolResultControl
    {
        private Create3dLineSegmentTool Tool;
        private Create3dLineSegmentToolResultViewModel _viewModel;
        private Create3dLineSegmentToolResultInfoViewModel _infoViewModel = new Create3dLineSegmentToolResultInfoViewModel();

        public Create3dLineSegmentToolResultControl(Create3dLineSegmentTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Create3dLineSegmentToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // Each endpoint has its own model and transform property pair, so the two markers are
            // placed separately. The line between them is added as line geometry through AddLine
            // rather than as a mesh.
            AddMesh(_viewModel, "StartPointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "EndPointModel", "EndPointTransform", PhongMaterials.Red);
            AddLine(_viewModel, "LineModel");
            ShowInfo(_infoViewModel, "StartX", "StartY", "StartZ", "EndX", "EndY", "EndZ");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // When no segment exists yet, the panel keeps its earlier coordinates, because nothing
            // is assigned.
            if (Tool.ResultLineSegment3d == null) return;
            _infoViewModel.StartX = Tool.ResultLineSegment3d.StartPoint.X;
            _infoViewModel.StartY = Tool.ResultLineSegment3d.StartPoint.Y;
            _infoViewModel.StartZ = Tool.ResultLineSegment3d.StartPoint.Z;
            _infoViewModel.EndX = Tool.ResultLineSegment3d.EndPoint.X;
            _infoViewModel.EndY = Tool.ResultLineSegment3d.EndPoint.Y;
            _infoViewModel.EndZ = Tool.ResultLineSegment3d.EndPoint.Z;
        }
    }
}
