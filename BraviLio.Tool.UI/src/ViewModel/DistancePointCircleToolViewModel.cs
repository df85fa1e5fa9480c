/*
 * Binds a DistancePointCircleTool's lone point and its circle to five numeric properties and three
 * Show flags. Update copies the point and the circle's centre and radius out of the tool. Each
 * numeric setter stores the value and then writes it into the tool, while each flag setter only
 * reports its name and value through PropertyChageAction.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class DistancePointCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistancePointCircleTool Tool;

        public DistancePointCircleToolViewModel(DistancePointCircleTool tool)
        {
            this.Tool = tool;
            // Update comes right after the tool is stored, because every setter it triggers
            // dereferences Tool. Calling it earlier would throw a NullReferenceException.
            Update();
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();
            ShowDistance = true;
            ShowPoint = true;
            ShowCircle = true;
        }



        public void Update()
        {
            X = Tool.Point.X;
            Y = Tool.Point.Y;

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
                // There is no check on the radius, so 0 or a negative number goes to
                // Tool.Circle.Radius as given.
                Tool.Circle.Radius = value;
            }
        }

        public bool ShowDistance
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // This is skipped without error when PropertyChageAction is null. Otherwise the
                // listener gets the literal name "ShowDistance" and the new bool.
                PropertyChageAction?.Invoke("ShowDistance", value);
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
