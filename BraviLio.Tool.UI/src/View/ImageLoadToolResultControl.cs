/*
 * Shows the image produced by the image loading tool, together with its file name, width and
 * height. UpdateResultImage passes the tool's output image through EditorImage for display, and
 * UpdateResultInfo copies the name and size into the info view model.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class ImageLoadToolResultControl : ToolResultControl
    {
        private ImageLoadTool Tool;
        private ImageLoadToolResultViewModel _viewModel;
        private ImageLoadToolResultInfoViewModel _infoViewModel = new ImageLoadToolResultInfoViewModel();

        public ImageLoadToolResultControl(ImageLoadTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new ImageLoadToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage");
            ShowInfo(_infoViewModel, "Name", "Width", "Height");
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.OutputImage);
        }

        public override void UpdateResultInfo()
        {
            _infoViewModel.Name = Tool.FileName;
            // With no output image, the size reads 0 by 0 instead of throwing on a null image.
            _infoViewModel.Width = Tool.OutputImage?.Width ?? 0;
            _infoViewModel.Height = Tool.OutputImage?.Height ?? 0;
        }
    }
}
