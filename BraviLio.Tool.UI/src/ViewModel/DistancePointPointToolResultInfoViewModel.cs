/*
 * Holder for point-to-point result values: Angle and Distance, stored as given through GetProperty
 * and SetProperty, with no tool link.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointPointToolResultInfoViewModel:ObservableObject
    { 
        public double Angle
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double Distance
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
    }
}
