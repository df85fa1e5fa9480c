/*
 * Holds the plane estimator's result figures for display, one int count plus a set of doubles.
 * Every property is a plain get/set on the ObservableObject store. None is computed here, so each
 * shows only what the code filling it assigns.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImagePlaneEstimatorToolResultInfoViewModel : ObservableObject
    {
        public int Num { get => GetProperty<int>(); set => SetProperty<int>(value); }
        public double RMSE { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double OffSet { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double X { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Y { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Z { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Tilt { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double Rotation { get => GetProperty<double>(); set => SetProperty<double>(value); }
    }
}
