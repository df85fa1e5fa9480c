/*
 * Exposes a DistanceLineCircleTool's line (a point plus an angle) and circle (centre plus radius)
 * as six numbers. Update pulls all six from the tool, and each numeric setter stores the value and
 * then edits the tool's line or circle in place. The ShowDistance, ShowLine and ShowCircle flags
 * touch no tool data; they are only reported through PropertyChageAction.
 */
using System.Windows;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class DistanceLineCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistanceLineCircleTool Tool;

        public DistanceLineCircleToolViewModel(DistanceLineCircleTool tool)
        {
            this.Tool = tool;

            // Tool must be stored before Update, because every setter Update triggers dereferences
            // it. Here Update also runs before the flags, so the numbers are already copied when
            // the flag setters report.
            Update();
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();
            ShowDistance = true;
            ShowLine = true;
            ShowCircle = true;
        }

        public void Update()
        {
            // Reading and assigning through the setters writes each value back to where it came
            // from. For example, a line point of (3, 4) sets X = 3 and Y = 4 and stores 3 and 4
            // into Tool.Line.Point again.
            X = this.Tool.Line.Point.X;
            Y = this.Tool.Line.Point.Y;
            LineRotation = Tool.Line.Angle;

            CenterX = Tool.Circle.Center.X;
            CenterY = Tool.Circle.Center.Y;
            Radius = Tool.Circle.Radius;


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

        public double LineRotation
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // The angle is passed on unconverted and unbounded, so the view must supply
                // whatever unit and range Tool.Line.Angle uses.
                Tool.Line.Angle = value;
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
                // A zero or negative radius is not rejected here.
                Tool.Circle.Radius = value;
            }
        }

        public bool ShowDistance
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowDistance", value);
            }
        }
        public bool ShowLine
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowLine", value);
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
