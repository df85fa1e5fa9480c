/*
 * Holds the cylinder result values for display: an Intersects text, three Euler angles, a
 * translation and a radius. Each property only stores and returns its value through GetProperty
 * and SetProperty. Nothing here computes, converts or checks the values, so the code that fills it
 * decides their units and ranges.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dCylinder3dToolResultInfoViewModel:ObservableObject
    {
        /// <summary>
        /// This is a string rather than a bool, so its wording is whatever the caller assigns.
        /// </summary>
        public string Intersects
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public double EulerX
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double EulerY
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double EulerZ
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double TranslationX
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double TranslationY
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double TranslationZ
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double Radius
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }
    }
}
