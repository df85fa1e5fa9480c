/*
 * Holds a MainImage picture through GetProperty and SetProperty and keeps the
 * DistancePointPointTool passed in as Tool.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointPointToolResultViewModel:ObservableObject
    {
        private DistancePointPointTool Tool;


        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set=>SetProperty(value);
        }

        public DistancePointPointToolResultViewModel(DistancePointPointTool tool) 
        {
            Tool = tool;
        }

    }
}
