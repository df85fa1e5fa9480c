/*
 * Holds bindable display data for the circle tool. The info view model carries center and radius
 * numbers and has no tool link. The result view model keeps the CreateCircleTool it was built for
 * and exposes a MainImage, which nothing in this file assigns.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateCircleToolResultInfoViewModel : ObservableObject
    {
        public double CenterX { get => GetProperty(() => CenterX); set => SetProperty(value, () => CenterX); }
        public double CenterY { get => GetProperty(() => CenterY); set => SetProperty(value, () => CenterY); }
        public double Radius { get => GetProperty(() => Radius); set => SetProperty(value, () => Radius); }
        public CreateCircleToolResultInfoViewModel()
        {
        }
    }

    public class CreateCircleToolResultViewModel : ObservableObject
    {
        private CreateCircleTool Tool;
        public ImageSource MainImage { get => GetProperty(() => MainImage); set => SetProperty(value, () => MainImage); }
        public CreateCircleToolResultViewModel(CreateCircleTool tool)
        {
            this.Tool = tool;
        }
    }
}
