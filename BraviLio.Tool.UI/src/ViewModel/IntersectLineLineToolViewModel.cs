/*
 * Edits two lines, each given as a point and an angle, plus three display flags, for the line–line
 * tool. Update copies both lines from the tool into the properties. Each numeric setter stores its
 * value and writes it straight into the tool. Each flag setter passes its name and value to
 * PropertyChageAction. The constructor calls Update first, then creates the commands and turns all
 * three flags on.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectLineLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Shared geometry that Update reads and each numeric setter writes.
        /// </summary>
        IntersectLineLineTool Tool;
        public IntersectLineLineToolViewModel(IntersectLineLineTool tool)
        {
            Tool = tool;
            // Seeds the properties from the tool; the write-back through the setters leaves the
            // tool unchanged.
            Update();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            ShowIntersectPoint = true;
            ShowLineA = true;
            ShowLineB = true;
        }

        public void Update()
        {
            LineAX = Tool.LineA.Point.X;
            LineAY = Tool.LineA.Point.Y;
            // The angle is copied as the tool stores it; no unit conversion happens here.
            LineARotation = Tool.LineA.Angle;
            LineBX = Tool.LineB.Point.X;
            LineBY = Tool.LineB.Point.Y;
            LineBRotation = Tool.LineB.Angle;
        }

        public bool ShowIntersectPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Passes the property name so that one handler can tell the three flags apart; the
                // ?. skips the call when no action is set.
                PropertyChageAction?.Invoke(nameof(ShowIntersectPoint), value);
            }
        }

        public bool ShowLineA
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowLineA), value);
            }
        }

        public bool ShowLineB
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowLineB), value);
            }
        }

        public double LineARotation
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // Written into the tool at once; nothing here wraps or limits the angle.
                Tool.LineA.Angle = value;
            }
        }

        public double LineAX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.LineA.Point.X = value;
            }
        }

        public double LineAY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.LineA.Point.Y = value;
            }
        }

        public double LineBRotation
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.LineB.Angle = value;
            }
        }

        public double LineBX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.LineB.Point.X = value;
            }
        }

        public double LineBY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.LineB.Point.Y = value;
            }
        }
    }
}
