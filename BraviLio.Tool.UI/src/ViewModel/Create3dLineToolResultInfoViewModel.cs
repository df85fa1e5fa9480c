/*
 * Stores six plain double values, X, Y, Z and VX, VY, VZ, in the ObservableObject property store
 * without touching any tool. Create3dLineToolViewModel uses the same names, writing X, Y, Z into
 * the tool's Pt and VX, VY, VZ into its V.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dLineToolResultInfoViewModel : ObservableObject
    {

        public double X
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

        public double Y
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

        public double Z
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
        /// VX, VY and VZ are taken as given and nothing here scales them to unit length. The line
        /// preview draws a longer line for a longer V.
        /// </summary>
        public double VX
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

        public double VY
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

        public double VZ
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
