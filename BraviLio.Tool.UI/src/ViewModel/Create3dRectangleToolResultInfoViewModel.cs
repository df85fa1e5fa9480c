/*
 * Stores eight plain double values in the ObservableObject property store: three Euler components,
 * three translation components, a width and a height. Every setter only records its value, so
 * nothing here converts units or writes into a tool.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dRectangleToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// Uses the same layout as Create3dCylinderToolResultInfoViewModel, except that Width and
        /// Height take the place of Radius and Height.
        /// </summary>
        public double EulerX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double EulerY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double EulerZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double TranslationX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double TranslationY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double TranslationZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }
        /// <summary>
        /// Width follows the six pose values and, like them, keeps whatever value is assigned,
        /// including zero or a negative number.
        /// </summary>
        public double Width
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double Height
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }
    }
}
