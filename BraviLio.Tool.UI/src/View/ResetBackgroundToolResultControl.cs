using BraviLio.Common.WPF.Core;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class ResetBackgroundToolResultControl : ToolResultControl
    {
        private BgBuilderTool Tool;
        private ResetBackgroundToolResultViewModel _viewModel;

        public ResetBackgroundToolResultControl(BgBuilderTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new ResetBackgroundToolResultViewModel(tool);
            ShowImage(_viewModel, "InputColorImage");
        }

        public override void UpdateResultImage()
        {
            _viewModel.InputColorImage = EditorImage(Tool.InputColorImage);
            _viewModel.InputDepthImage = Tool.InputDepthImage?.ToBitmapSource();
        }

        public override void UpdateResultInfo()
        {
        }
    }
}
