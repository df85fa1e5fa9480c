/*
 * Binds a DistancePointLineTool's free point and its line (a point and an angle) to five numeric
 * properties, plus three Show flags. Update copies the values out of the tool. Each numeric setter
 * stores its value and writes it into the tool, and each flag setter reports its name and value
 * through PropertyChageAction.
 */
using System.Windows;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DistancePointLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private DistancePointLineTool Tool;



        public DistancePointLineToolViewModel(DistancePointLineTool tool)
        {
            this.AddCommand = new RoutedCommand();
            this.SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();
            this.Tool = tool;
            // The tool is assigned before Update, because every setter Update calls writes into
            // Tool.
            Update();
            ShowConnection = true;
            ShowLine = true;
            ShowPoint = true;
        }

        public void Update()
        {
            // Each read passes through a setter that stores the same number back. For example, a
            // point of (2, 7) sets PointX 2 and PointY 7 and writes 2 and 7 into Tool.Point again.
            PointX = Tool.Point.X;
            PointY = Tool.Point.Y;
            LineX = Tool.Line.Point.X;
            LineY = Tool.Line.Point.Y;
            LineRotation = Tool.Line.Angle;
            
        }


       
        public double PointX
        {
            get => GetProperty<double>();
            set {
                SetProperty(value);
                Tool.Point.X = value; 
            }
        }
        public double PointY
        {
            get => GetProperty<double>();
            set {
                SetProperty(value);
                Tool.Point.Y = value; 
            }
        }

        public double LineX
        {
            get => GetProperty<double>();

            set
            {
                SetProperty(value);

                //데이터 바인딩 문제로 이렇게 하지 않아면 데이터가 변화가 일어나지 않음
                Line2d l = Tool.Line;
                // The change goes into the local copy l, and the whole line is then assigned back
                // to Tool.Line. The tool therefore receives a full line value rather than an
                // in-place edit.
                l.Point.X = value;
                Tool.Line = l;
            }
        }
        public double LineY
        {
            get => GetProperty<double>();

            set
            {
                SetProperty(value);
                // Unlike LineX, LineY and LineRotation edit Tool.Line in place without assigning
                // the line back.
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

        public bool ShowPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowPoint", value);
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
        public bool ShowConnection
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // The reported name is "ShowConnection", so a listener for this view model must
                // handle that exact text.
                PropertyChageAction?.Invoke("ShowConnection", value);
            }
        }
    }
}
