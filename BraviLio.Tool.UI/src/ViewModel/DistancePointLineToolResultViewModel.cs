/*
 * Keeps the DistancePointLineTool passed in as Tool beside a MainImage picture, held through
 * GetProperty and SetProperty.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointLineToolResultViewModel:ObservableObject
    {
        private DistancePointLineTool Tool;


        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set=>SetProperty(value);
        }

        public DistancePointLineToolResultViewModel(DistancePointLineTool tool) 
        {
            Tool = tool;
        }

    }
}
