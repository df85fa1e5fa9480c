/*
 * Holds the numeric outcome of a depth-image height calculation for display, as statistics in
 * doubles and pixel counts in ints. Every property is a plain get/set on the ObservableObject
 * store, with no validation and no values derived from one another.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImageHeightCalculatorToolResultInfoViewModel : ObservableObject
    {
        public double StdDevMult { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Mean { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Median { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Minimum { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Maximum { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double LowTail { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double HighTail { get => GetProperty<double>(); set => SetProperty<double>(value); }
        /// <summary>
        /// This is stored as its own value rather than computed from Mean and StdDevMult here, so
        /// it shows whatever the code filling this object assigns.
        /// </summary>
        public double MeanPlusStdDevMult { get => GetProperty<double>(); set => SetProperty<double>(value); }
        /// <summary>
        /// The pixel counts are independent ints, and nothing in this class ties them to one
        /// another or to the statistics above.
        /// </summary>
        public int NumRegionBoundingBoxPixels { get => GetProperty<int>(); set => SetProperty<int>(value); }
        public int NumCarePixels { get => GetProperty<int>(); set => SetProperty<int>(value); }
        public int NumUsedPixels { get => GetProperty<int>(); set => SetProperty<int>(value); }
    }
}
