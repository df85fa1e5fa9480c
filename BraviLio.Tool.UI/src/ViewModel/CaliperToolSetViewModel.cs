/*
 * Holds caliper edge-search settings for an editing panel. Setting any of them stores the value
 * and passes its name and value to PropertyChageAction, which is how a listener learns of the
 * change. This class has no tool reference. IsSingleEdge drives the derived IsPairEdge flag, which
 * is stored without notifying the action.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.Common;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CaliperToolSetViewModel : ObservableObjectAction
    {
        public CaliperToolSetViewModel()
        {
            // Add and sub commands are created here so bound buttons have a command instance from
            // the start.
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }

        public double ContrastThreshold
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ContrastThreshold), value);
            }
        }
        public int FilterHalfSizePixels
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(FilterHalfSizePixels), value);
            }
        }

        public EdgePolarityType EdgePolarity0
        {
            get => GetProperty<EdgePolarityType>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(EdgePolarity0), value);
            }
        }
        public EdgePolarityType EdgePolarity1
        {
            get => GetProperty<EdgePolarityType>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(EdgePolarity1), value);
            }
        }
        /// <summary>
        /// Derived state: it is kept in step by IsSingleEdge and is not reported through
        /// PropertyChageAction.
        /// </summary>
        public bool IsPairEdge
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }
        /// <summary>
        /// IsPairEdge is updated before the action fires, so a listener already sees the matching
        /// flag. EdgeType.pairEdge gives true, and any other value gives false.
        /// </summary>
        public EdgeType IsSingleEdge
        {
            get => GetProperty<EdgeType>();
            set
            {
                SetProperty(value);
                if (value == EdgeType.pairEdge)
                {
                    IsPairEdge = true;
                }
                else
                {
                    IsPairEdge = false;
                }
                PropertyChageAction?.Invoke(nameof(IsSingleEdge), value);
            }
        }
        public int EdgePairWidth
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(EdgePairWidth), value);
            }
        }
        public double ScoreThreshold
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ScoreThreshold), value);
            }
        }
    }
}
