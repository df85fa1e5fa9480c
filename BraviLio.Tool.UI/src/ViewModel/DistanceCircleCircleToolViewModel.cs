/*
 * Mirrors the two circles of a DistanceCircleCircleTool as numbers and keeps both sides in step.
 * Update copies each centre coordinate and radius out of the tool, and every numeric setter stores
 * its value and then writes it into the matching circle. The three Show flags hold no tool data:
 * their setters only report the flag name and value through PropertyChageAction.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class DistanceCircleCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistanceCircleCircleTool Tool;

        public DistanceCircleCircleToolViewModel(DistanceCircleCircleTool tool)
        {
            Tool = tool;
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();
            // The flags are set before Update. If PropertyChageAction is already assigned, it
            // hears all three as true while the numeric properties still hold their initial
            // values.
            this.ShowCircleA = true;
            this.ShowCircleB = true;
            this.ShowDistance = true;

            // Update runs last, so the numbers start from the tool's own values.
            Update();
        }

        public void Update()
        {
            // Each assignment runs a setter that writes the value back. For example, a centre X of
            // 10 becomes CenterAX 10, and Tool.CircleA.Center.X is set to 10 again, leaving the
            // tool unchanged.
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
                // No range check is made here, so a zero or negative radius from the view reaches
                // the tool as given.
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
                // The name is a fixed string rather than taken from the property, so a listener
                // must match this exact text. The call is skipped when PropertyChageAction is
                // null.
                PropertyChageAction?.Invoke("ShowCircleA", value);
            }
        }

        public bool ShowCircleB
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowCircleB", value);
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
    }
}
