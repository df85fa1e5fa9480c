/*
 * Holds four fitted plane result values, A, B, C and D, for display. Each is a stored double with
 * change notification and no link to any tool, so the caller sets all four.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Extract3dPlaneToolResultInfoViewModel:ObservableObject
    {
        public double A
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double B
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double C
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double D
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

    }
}
