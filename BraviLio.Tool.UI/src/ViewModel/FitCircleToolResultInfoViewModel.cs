/*
 * Holds a fitted circle's center and radius as bindable properties for a result panel; it stores
 * values and computes nothing.
 */
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class FitCircleToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// 圆心X坐标
        /// </summary>
        public double CenterX
        {
            // Set by the caller after a fit; until then it keeps the default value.
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 圆心Y坐标
        /// </summary>
        public double CenterY
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 圆半径
        /// </summary>
        public double Radius
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

    }
}
