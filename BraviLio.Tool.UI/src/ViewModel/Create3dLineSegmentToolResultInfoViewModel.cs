/*
 * Stores six plain double values, the start and end coordinates of a line segment, in the
 * ObservableObject property store. The setters only record the value and reach no tool, unlike
 * Create3dLineSegmentToolViewModel, whose matching setters write into Pt1 and Pt2.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dLineSegmentToolResultInfoViewModel : ObservableObject
    {

        public double StartX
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

        public double StartY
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

        public double StartZ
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
        /// The End properties follow the same pattern, and a segment whose start and end are equal
        /// is stored exactly as given.
        /// </summary>
        public double EndX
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

        public double EndY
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

        public double EndZ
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
