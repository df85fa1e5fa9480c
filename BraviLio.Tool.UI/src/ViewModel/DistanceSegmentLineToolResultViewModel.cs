/*
 * Keeps the DistanceSegmentLineTool given to the constructor as Tool beside a MainImage picture
 * held through GetProperty and SetProperty.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentLineToolResultViewModel:ObservableObject
    {
        private DistanceSegmentLineTool Tool;

        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }
        public DistanceSegmentLineToolResultViewModel(DistanceSegmentLineTool tool) 
        {
            Tool = tool;
        }
    }
}
