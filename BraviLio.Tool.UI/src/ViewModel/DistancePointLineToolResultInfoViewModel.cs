/*
 * Holder for point-to-line result values: Distance and the ResultLineX/ResultLineY pair. They are
 * stored as given through GetProperty and SetProperty, and nothing in the class links them to a
 * tool.
 */
using BraviLio.Common.WPF.Core;
using static BraviLio.Tool.DistancePointLineTool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointLineToolResultInfoViewModel: ObservableObject
    {
        public double Distance
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double ResultLineX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
        public double ResultLineY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

     

    }
}
