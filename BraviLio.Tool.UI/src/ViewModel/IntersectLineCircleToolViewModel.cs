/*
 * Edits a line, given as a point and an angle, and a circle, given as a center and a radius, plus
 * three display flags, for the line–circle tool. Update copies the tool's values into the
 * properties. The numeric setters write each value straight into the tool. The flag setters pass
 * their name and value to PropertyChageAction. Unlike the similar editors, this one calls Update
 * before it creates the commands and sets the flags.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    class IntersectLineCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Shared geometry that Update reads and each numeric setter writes.
        /// </summary>
        IntersectLineCircleTool Tool;
        public IntersectLineCircleToolViewModel(IntersectLineCircleTool tool)
        {
            Tool = tool;
            // Runs before any flag is set; its setter calls write the same values back, leaving
            // the tool unchanged.
            Update();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            ShowIntersectionPoint = true;
            ShowLine = true;
            ShowCircle = true;
        }

        public void Update()
        {
            LineX = Tool.Line.Point.X;
            LineY = Tool.Line.Point.Y;
            // The angle is copied as the tool stores it; no unit conversion happens here.
            LineRotation = Tool.Line.Angle;
            CenterX = Tool.Circle.Center.X;
            CenterY = Tool.Circle.Center.Y;
            Radius = Tool.Circle.Radius;
        }

        public double LineX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Point.X = value;
            }
        }

        public double LineY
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
                // No range check: a zero or negative radius reaches the tool as entered.
                Tool.Circle.Radius = value;
            }
        }

        public bool ShowIntersectionPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Passes the property name so that one handler can tell the three flags apart; the
                // ?. skips the call when no action is set.
                PropertyChageAction?.Invoke(nameof(ShowIntersectionPoint), value);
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

        public bool ShowCircle
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowCircle), value);
            }
        }
    }
}
