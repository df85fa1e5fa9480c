/*
 * Holds the rendered result image for the depth render tool; the constructor only keeps the tool,
 * and MainImage is a bindable ImageSource assigned from outside.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthRenderToolResultViewModel : ObservableObject
    {
        private DepthRenderTool Tool;

        public DepthRenderToolResultViewModel(DepthRenderTool tool)
        {
            Tool = tool;
        }


        public ImageSource MainImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty<ImageSource>(value); }
        }
    }
}
