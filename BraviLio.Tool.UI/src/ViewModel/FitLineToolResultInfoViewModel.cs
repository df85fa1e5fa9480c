/*
 * Holds a fitted line's point and angle as bindable properties for a result panel; it only stores
 * values.
 */
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FitLineToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// Empty constructor; the values keep their defaults until set.
        /// </summary>
        public FitLineToolResultInfoViewModel()
        {
        }

        public double X
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        public double Y
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        public double Angle
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }
    }
}
