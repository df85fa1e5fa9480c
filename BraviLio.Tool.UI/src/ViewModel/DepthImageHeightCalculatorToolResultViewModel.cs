/*
 * Holds the result image for the height calculator tool: the constructor keeps the tool it is
 * given, and MainImage is a bindable ImageSource that callers assign.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImageHeightCalculatorToolResultViewModel : ObservableObject
    {
        DepthImageHeightCalculatorTool Tool;

        public DepthImageHeightCalculatorToolResultViewModel(DepthImageHeightCalculatorTool tool)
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
