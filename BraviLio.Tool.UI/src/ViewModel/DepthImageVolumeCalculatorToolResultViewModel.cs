/*
 * Holds the result image for the volume calculator tool; the constructor keeps the tool it is
 * given, and MainImage is a bindable ImageSource that callers set.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImageVolumeCalculatorToolResultViewModel : ObservableObject
    {
        DepthImageVolumeCalculatorTool Tool;
        public DepthImageVolumeCalculatorToolResultViewModel(DepthImageVolumeCalculatorTool tool)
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
