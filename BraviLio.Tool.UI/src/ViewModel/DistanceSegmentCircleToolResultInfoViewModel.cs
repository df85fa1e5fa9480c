/*
 * Holder for segment-to-circle result values: Distance and the SegmentX/SegmentY and
 * CircleX/CircleY coordinate pairs. Each is stored and read through GetProperty and SetProperty as
 * given, with no tool link and no checks.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentCircleToolResultInfoViewModel : ObservableObject
    {
        public double Distance
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double SegmentX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double SegmentY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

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
    }
}
