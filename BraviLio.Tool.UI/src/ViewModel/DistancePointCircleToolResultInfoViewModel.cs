/*
 * Holder for point-to-circle result values: the CircleX/CircleY pair and Distance. They are stored
 * as given through GetProperty and SetProperty, with no tool link.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointCircleToolResultInfoViewModel : ObservableObject
    {
        public double CircleX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double CircleY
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
