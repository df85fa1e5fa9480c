/*
 * Draws a 3D point-to-line-segment distance result with no info panel, so UpdateResultInfo does
 * nothing.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dLineSegment3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dLineSegment3dTool Tool;
        private Distance3dPoint3dLineSegment3dToolResultViewModel _viewModel;

        public Distance3dPoint3dLineSegment3dToolResultControl(Distance3dPoint3dLineSegment3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dPoint3dLineSegment3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // One PointModel mesh is reused three times, for the segment's start, its end and the
            // query point, each placed by its own transform and all drawn in red.
            AddMesh(_viewModel, "PointModel", "StartTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "PointTransform", PhongMaterials.Red);
            AddLine(_viewModel, "LineModel");
        }

        public override void UpdateResultImage()
        {
            // Every refresh goes through the view model, and the control itself keeps no geometry.
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
