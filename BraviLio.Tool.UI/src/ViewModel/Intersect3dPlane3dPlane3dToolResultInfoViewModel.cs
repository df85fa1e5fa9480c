/*
 * Holds six numbers (X, Y, Z, VX, VY, VZ) and an Intersects text for displaying the two-plane
 * result. Every property only stores and returns its value through GetProperty and SetProperty.
 * The code that fills it decides what the values mean and their units.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dPlane3dToolResultInfoViewModel:ObservableObject
    {
        public double X
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double Y
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double Z
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double VX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double VY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double VZ
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public string Intersects
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
    }
}
