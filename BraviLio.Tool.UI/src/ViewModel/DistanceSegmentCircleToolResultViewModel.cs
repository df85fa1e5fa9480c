/*
 * Keeps the DistanceSegmentCircleTool given to the constructor as Tool and exposes one MainImage
 * picture through GetProperty and SetProperty.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentCircleToolResultViewModel:ObservableObject
    {
        private DistanceSegmentCircleTool Tool;

        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }
        public DistanceSegmentCircleToolResultViewModel(DistanceSegmentCircleTool tool) 
        {
            Tool = tool;
        }
    }
}
