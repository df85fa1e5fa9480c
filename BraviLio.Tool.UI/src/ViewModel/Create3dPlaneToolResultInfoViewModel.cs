/*
 * Stores four plain double values, A, B, C and D, in the ObservableObject property store, and the
 * setters only record them. Create3dPlaneToolViewModel uses the same names and writes them into
 * the tool's A to D, whereas these touch no tool.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dPlaneToolResultInfoViewModel : ObservableObject
    {

        public double A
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

        public double B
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

        public double C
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

        public double D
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
