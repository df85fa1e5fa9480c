/*
 * Holds a picture in MainImage, held through the base class's GetProperty and SetProperty, and
 * keeps the DistanceLineCircleTool given to the constructor in _tool.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceLineCircleResultViewModel : ObservableObject
    {
        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }
        public DistanceLineCircleResultViewModel(DistanceLineCircleTool tool) 
        {

            _tool = tool;
        }

        private DistanceLineCircleTool _tool;




    }
}
