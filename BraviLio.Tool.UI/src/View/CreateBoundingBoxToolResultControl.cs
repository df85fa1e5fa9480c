/*
 * Displays a box from CreateBoundingBoxTool as one light-gray mesh in a viewport. The info panel
 * lists the box's minimum and maximum bound points from ResultBoundingBox. The view model handles
 * the 3D drawing, while UpdateResultInfo only copies numbers.
 */
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CreateBoundingBoxToolResultControl : ToolResultControl
    {
        private CreateBoundingBoxTool Tool;
        private CreateBoundingBoxToolResultViewModel _viewModel;
        private CreateBoundingBoxToolResultInfoViewModel _infoViewModel = new CreateBoundingBoxToolResultInfoViewModel();

        public CreateBoundingBoxToolResultControl(CreateBoundingBoxTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new CreateBoundingBoxToolResultViewModel(tool);
            ShowViewport(_viewModel);
            AddMesh(_viewModel, "Model", "ModelTransform", PhongMaterials.LightGray);
            // The six names match the MinBound and MaxBound coordinates assigned below, three for
            // each corner.
            ShowInfo(_infoViewModel, "MinX", "MinY", "MinZ", "MaxX", "MaxY", "MaxZ");
        }

        public override void UpdateResultImage()
        {
            _viewModel.Update();
        }

        public override void UpdateResultInfo()
        {
            // No box means no assignment, so the corner values from the previous run stay on
            // screen.
            if (Tool.ResultBoundingBox == null) return;
            _infoViewModel.MinX = Tool.ResultBoundingBox.MinBound.X;
            _infoViewModel.MinY = Tool.ResultBoundingBox.MinBound.Y;
            _infoViewModel.MinZ = Tool.ResultBoundingBox.MinBound.Z;
            _infoViewModel.MaxX = Tool.ResultBoundingBox.MaxBound.X;
            _infoViewModel.MaxY = Tool.ResultBoundingBox.MaxBound.Y;
            _infoViewModel.MaxZ = Tool.ResultBoundingBox.MaxBound.Z;
        }
    }
}
