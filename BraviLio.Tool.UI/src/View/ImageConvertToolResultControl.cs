/*
 * Shows the image conversion tool's result. A four-point rectangle over the image is built from
 * the tool's Region, and UpdateResultImage has the view model rebuild its result for the currently
 * selected result mode.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class ImageConvertToolResultControl : ToolResultControl
    {
        private ImageConvertTool Tool;
        private ImageConvertToolResultViewModel _viewModel;
        public RectangleControl_4Points _RectControl;

        public ImageConvertToolResultControl(ImageConvertTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new ImageConvertToolResultViewModel(tool);
            // The view model is also set as this control's DataContext, in addition to being
            // passed to ShowImage.
            DataContext = _viewModel;
            _RectControl = new RectangleControl_4Points(tool.Region);
            ShowImage(_viewModel, "MainImage", _RectControl);
        }

        public override void UpdateResultImage()
        {
            EditorImage(Tool.InputImage);
            _viewModel.UpdateResult(_viewModel.SelectedIndexResultMode);
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
