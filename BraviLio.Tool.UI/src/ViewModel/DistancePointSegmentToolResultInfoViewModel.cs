/*
 * Holder for point-to-segment result values: Distance and the SegmentX/SegmentY pair. They are
 * stored as given through GetProperty and SetProperty, with no tool link.
 */
using BraviLio.Common.WPF.Core;
using static BraviLio.Tool.DistancePointLineTool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointSegmentToolResultInfoViewModel : ObservableObject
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
    }
}
