/*
 * A form model that binds one segment and one line to the intersection tool it is given. Each
 * coordinate or angle edit is stored for the view and also written straight into the tool's
 * Segment or Line. Update pulls the tool's current geometry back into the bound properties.
 * Because each of those assignments goes through the same setters, the values are also written
 * back into the tool. The three Show flags change nothing on the tool. They only pass their name
 * and new value to PropertyChageAction, so a listener can toggle overlays.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectSegmentLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// The tool instance whose Segment and Line objects every coordinate setter changes in
        /// place.
        /// </summary>
        IntersectSegmentLineTool Tool;

        public IntersectSegmentLineToolViewModel(IntersectSegmentLineTool tool)
        {
            this.Tool = tool;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            // Runs before the Show flags are set, so the coordinate properties already match the
            // tool when those flags are raised.
            Update();

            // Each flag assignment goes through its setter, so a handler already attached to
            // PropertyChageAction receives all three initial true values.
            ShowIntersectPoint = true;
            ShowSegment = true;
            ShowLine = true;
        }

        /// <summary>
        /// Reads the tool's geometry into the bound properties. Call it after the tool's segment or
        /// line changes elsewhere, otherwise the form keeps showing old numbers.
        /// </summary>
        public void Update()
        {
            StartX = Tool.Segment.StartPoint.X;
            StartY = Tool.Segment.StartPoint.Y;
            EndX = Tool.Segment.EndPoint.X;
            EndY = Tool.Segment.EndPoint.Y;

            X = Tool.Line.Point.X;
            Y = Tool.Line.Point.Y;
            Angle = Tool.Line.Angle;
        }


        public double StartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // The value is written through to the tool's segment at once, with no range check.
                // Any double, including NaN, reaches the tool.
                Tool.Segment.StartPoint.X = value;
            }
        }

        public double StartY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Segment.StartPoint.Y = value;
            }
        }
        public double EndX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Segment.EndPoint.X = value;
            }
        }
        public double EndY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Segment.EndPoint.Y = value;
            }
        }

        public double X
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Point.X = value;
            }
        }
        public double Y
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Point.Y = value;
            }
        }
        public double Angle
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // The angle is passed to the tool unchanged. This model does no unit conversion or
                // wrapping.
                Tool.Line.Angle = value;
            }
        }



        public bool ShowIntersectPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Passes the property name and the new value, so one handler can tell the three
                // overlay flags apart.
                PropertyChageAction?.Invoke(nameof(ShowIntersectPoint), value);
            }
        }

        public bool ShowSegment
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowSegment), value);
            }
        }

        public bool ShowLine
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowLine), value);
            }
        }
    }
}
