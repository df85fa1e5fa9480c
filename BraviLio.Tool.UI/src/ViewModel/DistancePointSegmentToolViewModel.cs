/*
 * Binds a DistancePointSegmentTool's point and the two ends of its segment to six numeric
 * properties, plus ShowArrow, ShowPoint and ShowSegment flags. Update copies every coordinate out
 * of the tool. Each coordinate setter stores the value and writes it into Tool.Point or
 * Tool.Segment, and each flag setter reports its name and value through PropertyChageAction.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointSegmentToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistancePointSegmentTool Tool;



        public DistancePointSegmentToolViewModel(DistancePointSegmentTool tool)
        {
            this.Tool = tool;
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();
            // Update follows the tool assignment and command setup and precedes the flags. The
            // coordinates are therefore in place before any flag report is made.
            Update();
            ShowArrow = true;
            ShowPoint = true; ;
            ShowSegment = true;
        }

        public void Update()
        {
            // Every assignment writes back through its setter. For example, a segment from (1, 2)
            // to (5, 2) gives StartX 1, StartY 2, EndX 5 and EndY 2, and stores those same numbers
            // in Tool.Segment again.
            X = Tool.Point.X;
            Y = Tool.Point.Y;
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
                SetProperty(value);
                Tool.Point.X = value;
            }
        }

        public double Y
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.Y = value;
            }
        }


        public double StartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // Nothing keeps the two ends apart. Setting StartX and StartY equal to EndX and
                // EndY reaches the tool as a segment of zero length.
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
                // The literal "ShowArrow" is what the listener receives; the call is skipped when
                // PropertyChageAction is null.
                PropertyChageAction?.Invoke("ShowArrow", value);
            }
        }

        public bool ShowPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowPoint", value);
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
    }
}
