/*
 * Connects the endpoints of a DistanceSegmentSegmentTool's two segments, A and B, to eight
 * bindable coordinates, and adds three display flags. Update copies the tool's endpoints into the
 * properties. Each coordinate setter stores the value and then writes it into the matching
 * endpoint in the tool, so edits from the view change the tool directly and Update writes back the
 * same numbers it read. The flags keep their state only here and announce changes by name through
 * PropertyChageAction.
 */
using System.Windows;
using System.Windows.Input;
using SharpDX;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Common.WPF;
using Color = System.Windows.Media.Color;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentSegmentToolViewModel : ObservableObjectAction, IDataUpdate
    {

        /// <summary>
        /// Source for Update and target of each coordinate setter.
        /// </summary>
        private DistanceSegmentSegmentTool Tool;

        public DistanceSegmentSegmentToolViewModel(DistanceSegmentSegmentTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            // Update runs before the flags are set, so the coordinates already hold the tool's
            // values. All three flags then start as true, and each assignment calls
            // PropertyChageAction only if it is attached by then.
            Update();
            ShowArrow = true;
            ShowSegmentA = true;
            ShowSegmentB = true;
        }

        public void Update()
        {
            // Segment A is copied before segment B, so listeners see A's changes first. Because
            // each setter writes back, a call with unchanged tool data leaves the tool as it was.
            SegmentAStartX = Tool.SegmentA.StartPoint.X;
            SegmentAStartY = Tool.SegmentA.StartPoint.Y;
            SegmentAEndX = Tool.SegmentA.EndPoint.X;
            SegmentAEndY = Tool.SegmentA.EndPoint.Y;
            SegmentBStartX = Tool.SegmentB.StartPoint.X;
            SegmentBStartY = Tool.SegmentB.StartPoint.Y;
            SegmentBEndX = Tool.SegmentB.EndPoint.X;
            SegmentBEndY = Tool.SegmentB.EndPoint.Y;
        }

        public double SegmentAStartX
        {
            get => GetProperty<double>();
            set
            {
                // Stores and notifies before touching the tool. A start X of 3 therefore shows in
                // the view model and in SegmentA.StartPoint.X.
                SetProperty(value);
                Tool.SegmentA.StartPoint.X = value;
            }
        }

        public double SegmentAStartY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentA.StartPoint.Y = value;
            }
        }

        public double SegmentAEndX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentA.EndPoint.X = value;
            }
        }

        public double SegmentAEndY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentA.EndPoint.Y = value;
            }
        }

        public double SegmentBStartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.StartPoint.X = value;
            }
        }

        public double SegmentBStartY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.StartPoint.Y = value;
            }
        }

        public double SegmentBEndX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.EndPoint.X = value;
            }
        }

        public double SegmentBEndY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.EndPoint.Y = value;
            }
        }

        public bool ShowArrow
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);

                // The name identifies which of the three flags changed, because they share one
                // callback.
                PropertyChageAction?.Invoke(nameof(ShowArrow), value);
            }
        }

        public bool ShowSegmentA
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowSegmentA), value);
            }
        }

        public bool ShowSegmentB
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowSegmentB), value);
            }
        }
    }
}
