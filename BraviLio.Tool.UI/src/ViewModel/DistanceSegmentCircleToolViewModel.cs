/*
 * Binds a DistanceSegmentCircleTool's segment ends and circle to seven numeric properties, plus
 * ShowArrow, ShowSegment and ShowCircle flags. Update reads the segment's start and end
 * coordinates and the circle's centre and radius from the tool. Each numeric setter stores its
 * value and then writes it into Tool.Segment or Tool.Circle, and each flag setter reports its name
 * and value through PropertyChageAction.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistanceSegmentCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistanceSegmentCircleTool Tool;

        public DistanceSegmentCircleToolViewModel(DistanceSegmentCircleTool tool)
        {
            this.Tool = tool;
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();
            // Tool is assigned first because Update, and every setter it calls, dereferences it.
            // The flags follow, once the numbers are already copied.
            Update();
            ShowArrow = true;
            ShowSegment = true;
            ShowCircle = true;
        }

        public void Update()
        {
            // These reads pass through the setters, so each value is written back to the tool
            // unchanged. For example, centre (5, 5) with radius 2 sets CenterX 5, CenterY 5 and
            // Radius 2 and stores them again.
            StartX = Tool.Segment.StartPoint.X;
            StartY = Tool.Segment.StartPoint.Y;
            EndX = Tool.Segment.EndPoint.X;
            EndY = Tool.Segment.EndPoint.Y;

            CenterX = Tool.Circle.Center.X;
            CenterY = Tool.Circle.Center.Y;
            Radius = Tool.Circle.Radius;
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

        public double CenterX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Circle.Center.X = value;
            }
        }

        public double CenterY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Circle.Center.Y = value;
            }
        }

        public double Radius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // There is no range check, so a zero or negative radius goes to Tool.Circle as
                // given.
                Tool.Circle.Radius = value;
            }
        }

        public bool ShowArrow
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // The call is skipped when PropertyChageAction is null; otherwise it sends the
                // literal "ShowArrow" with the new bool.
                PropertyChageAction?.Invoke("ShowArrow", value);
            }
        }
        public bool ShowSegment
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowSegment", value);
            }
        }
        public bool ShowCircle
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowCircle", value);
            }
        }
    }
}
