/*
 * Connects a DistanceSegmentLineTool's editable geometry to bindable properties, and adds three
 * display flags. The geometry is a line given by a point and an angle, and a segment given by two
 * endpoints. Update copies the tool's values into the properties. Every geometry setter also
 * writes its value back into the tool, so view edits reach the tool at once and Update rewrites
 * the values it reads. The flags store nothing in the tool and report each change through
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
    public class DistanceSegmentLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Read by Update and written by each geometry setter, so this tool and the properties stay
        /// in step.
        /// </summary>
        private DistanceSegmentLineTool Tool;

        public DistanceSegmentLineToolViewModel(DistanceSegmentLineTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

            ButtonClickCommand = new RoutedCommand();
            // Update runs before the flags are set, so the geometry properties already match the
            // tool. Each flag then starts as true, and PropertyChageAction sees that assignment
            // only if it is attached by this point.
            Update();

            ShowArrow = true;
            ShowLine = true;
            ShowSegment = true;
        }

        public void Update()
        {
            X = Tool.Line.Point.X;
            Y = Tool.Line.Point.Y;
            Angle = Tool.Line.Angle;

            StartX = Tool.Segment.StartPoint.X;
            StartY = Tool.Segment.StartPoint.Y;
            EndX = Tool.Segment.EndPoint.X;
            EndY = Tool.Segment.EndPoint.Y;
        }

        public double X
        {
            get => GetProperty<double>();
            set
            {
                // The value is stored and announced first, then written to the tool's line point.
                // The other geometry setters follow the same two steps.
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
                Tool.Line.Angle = value;
            }
        }

        public double StartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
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



        public bool ShowArrow
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);

                // Sending the property name with the value lets one handler serve all three flags.
                // The tool is not changed.
                PropertyChageAction?.Invoke(nameof(ShowArrow), value);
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

        public bool ShowSegment
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowSegment), value);
            }
        }
    }
}
