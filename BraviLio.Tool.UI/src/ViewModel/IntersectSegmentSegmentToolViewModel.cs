/*
 * A form model for the segment-to-segment intersection tool that binds the start and end of
 * segments A and B. Each coordinate edit is stored for binding and also written directly into the
 * matching point of the tool's SegmentA or SegmentB. Update pulls all eight coordinates from the
 * tool, and in doing so writes the same values back through the setters. The three Show flags
 * leave the tool alone. They only forward their name and value through PropertyChageAction, so the
 * view can toggle the intersection point and each segment.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectSegmentSegmentToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// The tool whose SegmentA and SegmentB points are changed in place by the eight coordinate
        /// setters.
        /// </summary>
        IntersectSegmentSegmentTool Tool;

        public IntersectSegmentSegmentToolViewModel(IntersectSegmentSegmentTool tool)
        {
            this.Tool = tool;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            // Loads the coordinates before the visibility flags are raised, so a handler reacting
            // to those flags sees the current geometry.
            Update();

            // Setting the flags through their setters sends each initial true value to
            // PropertyChageAction when a handler is present.
            ShowIntersectPoint = true;
            ShowSegmentA = true;
            ShowSegmentB = true;
        }

        /// <summary>
        /// Copies A first and then B from the tool. Each assignment also writes the value back into
        /// the same tool point, so the tool's geometry is unchanged afterwards.
        /// </summary>
        public void Update()
        {
            AStartX = Tool.SegmentA.StartPoint.X;
            AStartY = Tool.SegmentA.StartPoint.Y;
            AEndX = Tool.SegmentA.EndPoint.X;
            AEndY = Tool.SegmentA.EndPoint.Y;

            BStartX = Tool.SegmentB.StartPoint.X;
            BStartY = Tool.SegmentB.StartPoint.Y;
            BEndX = Tool.SegmentB.EndPoint.X;
            BEndY = Tool.SegmentB.EndPoint.Y;
        }


        public double AStartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // Writes straight into SegmentA's start point. There is no validation, so a
                // segment can become zero-length, with start equal to end.
                Tool.SegmentA.StartPoint.X = value;
            }
        }

        public double AStartY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentA.StartPoint.Y = value;
            }
        }
        public double AEndX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentA.EndPoint.X = value;
            }
        }
        public double AEndY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentA.EndPoint.Y = value;
            }
        }

        public double BStartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // The B setters work like the A setters but target SegmentB.
                Tool.SegmentB.StartPoint.X = value;
            }
        }
        public double BStartY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.StartPoint.Y = value;
            }
        }
        public double BEndX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.EndPoint.X = value;
            }
        }
        public double BEndY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SegmentB.EndPoint.Y = value;
            }
        }


        public bool ShowIntersectPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // The property name is what tells the listener which overlay this flag controls.
                PropertyChageAction?.Invoke(nameof(ShowIntersectPoint), value);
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
