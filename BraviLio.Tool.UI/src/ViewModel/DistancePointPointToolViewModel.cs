/*
 * Binds the start and end points of a DistancePointPointTool to four numeric properties and three
 * Show flags. Update copies both points out of the tool. Each coordinate setter stores its value
 * and writes it into the matching tool point, and each flag setter reports its name and value
 * through PropertyChageAction.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointPointToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistancePointPointTool Tool;

      

        public DistancePointPointToolViewModel(DistancePointPointTool tool)
        {
            this.Tool = tool;
            // Only AddCommand and SubCommand are created here; ButtonClickCommand is not assigned
            // in this constructor.
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            // Tool is already set at this point, which Update's setters need because they write
            // into it.
            Update();
            ShowArrow = true;
            ShowStartPoint = true; ;
            ShowEndPoint = true;
        }

        public void Update()
        {
            // Each line reads from the tool and, through the setter, writes the same number back.
            // For example, a start of (0, 0) and an end of (3, 4) set StartX 0, StartY 0, EndX 3
            // and EndY 4.
            StartX=Tool.StartPoint.X;
            StartY=Tool.StartPoint.Y;
            EndX=Tool.EndPoint.X;
            EndY=Tool.EndPoint.Y;
        }

        public double StartX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.StartPoint.X = value;
            }
        }

        public double StartY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.StartPoint.Y = value;
            }
        }

        public double EndX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.EndPoint.X = value;
            }
        }

        public double EndY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.EndPoint.Y = value;
            }
        }

        public bool ShowArrow
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Reports "ShowArrow". Nothing happens if PropertyChageAction is null.
                PropertyChageAction?.Invoke("ShowArrow", value);
            }
        }

        public bool ShowStartPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowStartPoint", value);
            }
        }

        public bool ShowEndPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowEndPoint", value);
            }
        }
    }
}
