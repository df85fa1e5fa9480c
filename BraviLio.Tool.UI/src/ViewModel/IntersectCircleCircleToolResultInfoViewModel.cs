/*
 * Holds the numbers of a circle–circle intersection result for display: two points, a point count
 * and a text field. Each property only stores its value and raises change notification through the
 * base class; nothing here fills or checks them.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectCircleCircleToolResultInfoViewModel : ObservableObject
    {
        public double X0
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double Y0 
        { 
            get => GetProperty<double>(); 
            set => SetProperty(value); 
        }

        public double X1
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double Y1 
        {
            get => GetProperty<double>(); 
            set => SetProperty(value); 
        }

        public int NumPionts
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }

        public string Intersects
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
    }
}
