/*
 * Exposes a distance tool's point, line anchor point and line direction vector as nine bindable
 * numbers for an editor panel. Each setter stores its value and then writes it straight into the
 * tool, so edits take effect without a separate apply step. Update copies the tool's current
 * values into the properties, for instance after the tool has been changed elsewhere. Nothing here
 * normalizes the direction vector or checks it for zero length. The three routed commands are
 * created in this class without any bindings set here.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dLine3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        Distance3dPoint3dLine3dTool Tool;

        public Distance3dPoint3dLine3dToolViewModel(Distance3dPoint3dLine3dTool tool)
        {
            this.Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            // Fills the properties at construction; each assignment also writes the same value
            // back into the tool through its setter.
            Update();
        }

        public void Update()
        {
            PointX = Tool.Point.X;
            PointY = Tool.Point.Y;
            PointZ = Tool.Point.Z;
            LineX = Tool.Line.Point.X;
            LineY = Tool.Line.Point.Y;
            LineZ = Tool.Line.Point.Z;
            // The vector components are copied as stored, so a vector rederived from a dragged
            // handle shows its unnormalized length here.
            LineVX = Tool.Line.Vector.X;
            LineVY = Tool.Line.Vector.Y;
            LineVZ = Tool.Line.Vector.Z;
        }


        public double PointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.X = value;
            }
        }

        public double PointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.Y = value;
            }
        }
        public double PointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.Z = value;
            }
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
        public double LineZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Point.Z = value;
            }
        }

        public double LineVX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Vector.X = value;
            }
        }
        public double LineVY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Vector.Y = value;
            }
        }

        public double LineVZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Line.Vector.Z = value;
            }
        }

    }





}
