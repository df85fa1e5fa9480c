/*
 * Holds a reference to a background-builder tool and exposes a depth image and a colour image for
 * binding. Nothing in this class reads the tool or fills the images; whoever sets those properties
 * supplies them.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using BraviLio;


namespace BraviLio.Tool.UI.ViewModel
{
    public class ResetBackgroundToolResultViewModel : ObservableObject
    {
        private BgBuilderTool Tool;
        public ResetBackgroundToolResultViewModel(BgBuilderTool tool)
        {
            Tool = tool;
        }
        public ImageSource InputDepthImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
        public ImageSource InputColorImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
    }
}
