/*
 * Keeps the DistancePointSegmentTool given to the constructor as Tool and a MainImage picture held
 * through GetProperty and SetProperty.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public  class DistancePointSegmentToolResultViewModel:ObservableObject
    {
        private DistancePointSegmentTool Tool;


        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set=>SetProperty(value);
        }

        public DistancePointSegmentToolResultViewModel(DistancePointSegmentTool tool) 
        {
            Tool = tool;
        }
    }
}
