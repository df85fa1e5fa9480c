/*
 * Holder for segment-to-line result values: Distance and the SegmentX/SegmentY and LineX/LineY
 * coordinate pairs. Each is stored and read through GetProperty and SetProperty as given, with no
 * tool link and no checks.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentLineToolResultInfoViewModel:ObservableObject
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

        public double LineX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double LineY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
    }
}
