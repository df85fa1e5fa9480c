/*
 * Edits two circles, each given as a center and a radius, plus three display flags, for the
 * circle–circle tool. Update copies the tool's circles into the properties. The numeric setters
 * write each value straight into the tool. The flag setters pass their name and value to
 * PropertyChageAction. The constructor creates the commands, turns all three flags on, and then
 * calls Update.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    class IntersectCircleCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Shared geometry that Update reads and each numeric setter writes.
        /// </summary>
        IntersectCircleCircleTool Tool;
        public IntersectCircleCircleToolViewModel(IntersectCircleCircleTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            // The flag setters use ?. on PropertyChageAction, so these calls do nothing when no
            // action is set.
            ShowCircleA = true;
            ShowCircleB = true;
            ShowIntersectionPoint = true;
            // Pulls both circles from the tool; the setters write the same values back, leaving
            // the tool unchanged.
            Update();
        }

        public void Update()
        {
            CenterAX = Tool.CircleA.Center.X;
            CenterAY = Tool.CircleA.Center.Y;
            RadiusA = Tool.CircleA.Radius;
            CenterBX = Tool.CircleB.Center.X;
            CenterBY = Tool.CircleB.Center.Y;
            RadiusB = Tool.CircleB.Radius;
        }

        public double CenterAX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // Each coordinate goes into the tool at once, with no check or recalculation here.
                Tool.CircleA.Center.X = value;
            }
        }

        public double CenterAY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.CircleA.Center.Y = value;
            }
        }

        public double RadiusA
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // No range check: a zero or negative radius reaches the tool as entered.
                Tool.CircleA.Radius = value;
            }
        }

        public double CenterBX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.CircleB.Center.X = value;
            }
        }

        public double CenterBY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.CircleB.Center.Y = value;
            }
        }

        public double RadiusB
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.CircleB.Radius = value;
            }
        }

        public bool ShowCircleA
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Passes the property name with the value so that one handler can tell the three
                // flags apart.
                PropertyChageAction?.Invoke(nameof(ShowCircleA), value);
            }
        }

        public bool ShowCircleB
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowCircleB), value);
            }
        }

        public bool ShowIntersectionPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowIntersectionPoint), value);
            }
        }
    }
}
