/*
 * Shows the image source tool's output image, with its file name and pixel size in an info panel.
 * UpdateResultImage sets the displayed image from the output through EditorImage, and
 * UpdateResultInfo fills the three info values.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class ImageSourceToolResultControl : ToolResultControl
    {
        private ImageSourceTool Tool;
        private ImageSourceToolResultViewModel _viewModel;
        private ImageSourceToolResultInfoViewModel _infoViewModel = new ImageSourceToolResultInfoViewModel();

        public ImageSourceToolResultControl(ImageSourceTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new ImageSourceToolResultViewModel(tool);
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
            // A null output image gives a width and height of 0 rather than an exception.
            _infoViewModel.Width = Tool.OutputImage?.Width ?? 0;
            _infoViewModel.Height = Tool.OutputImage?.Height ?? 0;
        }
    }
}
