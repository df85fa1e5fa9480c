/*
 * A plain bindable record for showing an intersection result: one point's X and Y, a count, and a
 * text field. No setter reaches any tool, so whoever fills these properties decides what they
 * show.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectSegmentSegmentToolResultInfoViewModel : ObservableObject
    {

        public double Y
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
            }
        }
        public double X
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// The count is stored exactly as assigned. Nothing here keeps it in step with X, Y or
        /// Intersects.
        /// </summary>
        public int NumPionts
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
            }
        }
        public string Intersects
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
            }
        }
    }
}
