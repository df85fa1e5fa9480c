/*
 * Holds bindable display data for the bisect-points tool. The info view model carries X, Y and
 * Angle numbers and has no tool link. The result view model keeps the CreateLineBisectPointsTool
 * it was built for and exposes a MainImage, which nothing in this file assigns.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateLineBisectPointsToolResultInfoViewModel : ObservableObject
    {
        public double X { get => GetProperty(() => X); set => SetProperty(value, () => X); }
        public double Y { get => GetProperty(() => Y); set => SetProperty(value, () => Y); }
        public double Angle { get => GetProperty(() => Angle); set => SetProperty(value, () => Angle); }
        public CreateLineBisectPointsToolResultInfoViewModel()
        {
        }
    }

    public class CreateLineBisectPointsToolResultViewModel : ObservableObject
    {
        private CreateLineBisectPointsTool Tool;
        public ImageSource MainImage { get => GetProperty(() => MainImage); set => SetProperty(value, () => MainImage); }
        public CreateLineBisectPointsToolResultViewModel(CreateLineBisectPointsTool tool)
        {
            this.Tool = tool;
        }
    }
}
