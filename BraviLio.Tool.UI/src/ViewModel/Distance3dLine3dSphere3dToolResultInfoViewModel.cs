/*
 * Holds the computed distance between a 3D line and a sphere as one bindable value for result
 * display.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Common.WPF.Core;

    public class Distance3dLine3dSphere3dToolResultInfoViewModel : ObservableObject
    {
        public double Distance { get => GetProperty<double>(); set => SetProperty<double>(value); }

        public Distance3dLine3dSphere3dToolResultInfoViewModel()
        {

        }
    }
}
