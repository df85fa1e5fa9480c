/*
 * Carries one computed volume value, a double, for display binding.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImageVolumeCalculatorToolResultInfoViewModel : ObservableObject
    {
        public double Volume { get => GetProperty<double>(); set => SetProperty<double>(value); }
    }
}
