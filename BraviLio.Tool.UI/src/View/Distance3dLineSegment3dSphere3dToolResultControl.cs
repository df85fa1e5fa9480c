/*
 * Draws a 3D line-segment-to-sphere distance result in a viewport from a view model built over the
 * tool. There is no info panel, so UpdateResultInfo does nothing.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dLineSegment3dSphere3dToolResultControl : ToolResultControl
    {
        private Distance3dLineSegment3dSphere3dTool Tool;
        private Distance3dLineSegment3dSphere3dToolResultViewModel _viewModel;

        public Distance3dLineSegment3dSphere3dToolResultControl(Distance3dLineSegment3dSphere3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dLineSegment3dSphere3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            // The same PointModel mesh is added twice, once placed by the start transform and once
            // by the end transform, so both ends share one geometry and differ only in position.
            AddMesh(_viewModel, "PointModel", "StartPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "PointModel", "EndPointTransform", PhongMaterials.Red);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddLine(_viewModel, "LineModel");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
