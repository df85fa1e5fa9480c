/*
 * Draws a 3D point-to-bounding-box distance result. The view model built over the tool supplies a
 * gray box mesh and a red point mesh, and UpdateResultImage refreshes them. No numeric info is
 * shown, so UpdateResultInfo is empty.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class Distance3dPoint3dBoundingBox3dToolResultControl : ToolResultControl
    {
        private Distance3dPoint3dBoundingBox3dTool Tool;
        private Distance3dPoint3dBoundingBox3dToolResultViewModel _viewModel;

        public Distance3dPoint3dBoundingBox3dToolResultControl(Distance3dPoint3dBoundingBox3dTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new Distance3dPoint3dBoundingBox3dToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            AddMesh(_viewModel, "ModelPoint", "PointTransform", PhongMaterials.Red);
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
