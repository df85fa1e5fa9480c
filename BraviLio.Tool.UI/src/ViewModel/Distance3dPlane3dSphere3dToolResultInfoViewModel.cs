/*
 * Holds the computed distance between a 3D plane and a sphere as one bindable value for result
 * display.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPlane3dSphere3dToolResultInfoViewModel : ObservableObject
    {
        public double Distance { get => GetProperty<double>(); set => SetProperty<double>(value); }

        public Distance3dPlane3dSphere3dToolResultInfoViewModel()
        {

        }
    }
}
