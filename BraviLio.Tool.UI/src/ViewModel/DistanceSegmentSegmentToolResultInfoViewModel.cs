/*
 * Holds the result values of a segment-to-segment distance for display: a distance plus X and Y
 * values named for segment A and segment B. Each one is a stored double with change notification.
 * Nothing here computes them, so whoever fills the result must set each property.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentSegmentToolResultInfoViewModel:ObservableObject
    {
        public double Distance
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double SegmentAX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double SegmentAY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double SegmentBX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double SegmentBY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
    }
}
