/*
 * Holds match results for display: the view model exposes an observable collection of
 * PMAlignToolResultModel rows, and each row is a flat record of numeric values with no behaviour
 * of its own.
 */
using System.Windows;
using System.Collections.ObjectModel;
using BraviLio.Core;
using VM = BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core;
using HelixToolkit.SharpDX.Core.Shaders;
using Stopwatch = System.Diagnostics.Stopwatch;
using BraviLio.Common.WPF.Core.Implementation;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PMAlignToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// This is a public field rather than a property, and it is initialised here, so it is
        /// never null unless it is reassigned.
        /// </summary>
        public ObservableCollection<PMAlignToolResultModel> Results = new ObservableCollection<PMAlignToolResultModel>();
    }

    public class PMAlignToolResultModel
    {
        public int ID { get; set; }
        public double Score { get; set; }
        public double Scale { get; set; }
        public double Angle { get; set; }
        public double FineCoef { get; set; }

        public double AnchorX { get; set; }
        public double AnchorY { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double W { get; set; }
        public double H { get; set; }
        public double AngleR { get; set; }
    }
}
