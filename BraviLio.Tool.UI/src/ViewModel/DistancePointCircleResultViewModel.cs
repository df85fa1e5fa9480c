/*
 * Keeps the DistancePointCircleTool given to the constructor in _tool and offers a single
 * MainImage picture, held through GetProperty and SetProperty.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointCircleResultViewModel : ObservableObject
    {
        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }
        public DistancePointCircleResultViewModel(DistancePointCircleTool tool)
        {

            _tool = tool;
        }

        private DistancePointCircleTool _tool;

     

       
    }
}
