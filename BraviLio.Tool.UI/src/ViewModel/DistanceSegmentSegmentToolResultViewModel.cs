/*
 * Keeps a DistanceSegmentSegmentTool reference and exposes one bindable image, MainImage. The
 * image stays null until a caller assigns it, and the tool reference is not read here.
 */
using System.Windows;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentSegmentToolResultViewModel : ObservableObject
    {

        private DistanceSegmentSegmentTool Tool;

        public DistanceSegmentSegmentToolResultViewModel(DistanceSegmentSegmentTool tool)
        {
            Tool = tool;
        }

        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>(); 
            set => SetProperty(value);
        }
    }
}
