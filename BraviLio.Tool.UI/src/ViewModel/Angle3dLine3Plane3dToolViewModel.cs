/*
 * Exposes the plane coefficients A to D and the line's point and direction of a line-and-plane
 * tool as editable numeric properties. Update copies the tool's values into the properties. Each
 * setter stores its value and writes it straight back into the tool, so an edit changes the model
 * immediately. Nothing here rebuilds geometry or raises DataChanged.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using HelixToolkit.SharpDX.Core;
    using SharpDX;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Media3D;
    using BraviLio.Common;
    using BraviLio.Common.WPF.Core;

    public class Angle3dLine3Plane3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Model that every setter edits in place.
        /// </summary>
        private Angle3dLine3Plane3dTool Tool;

        public Angle3dLine3Plane3dToolViewModel(Angle3dLine3Plane3dTool tool)
        {
            this.Tool = tool;

            // New RoutedCommand objects; this class attaches no handlers to them.
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }

        public void Update()
        {
            // Going through the setters also writes each value back into the tool, which leaves
            // the tool unchanged.
            this.A = this.Tool.Plane.A;
            this.B = this.Tool.Plane.B;
            this.C = this.Tool.Plane.C;
            this.D = this.Tool.Plane.D;

            this.X = this.Tool.Line.Point.X;
            this.Y = this.Tool.Line.Point.Y;
            this.Z = this.Tool.Line.Point.Z;

            this.VX = this.Tool.Line.Vector.X;
            this.VY = this.Tool.Line.Vector.Y;
            this.VZ = this.Tool.Line.Vector.Z;
        }
        /// <summary>
        /// The value is stored for notification first, then copied into Tool.Plane.
        /// </summary>
        public double A
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Plane.A = value;
            }
        }

        public double B
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Plane.B = value;

            }
        }

        public double C
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Plane.C = value;
            }
        }

        public double D
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Plane.D = value;
            }
        }

        /// <summary>
        /// X, Y and Z edit the line's point in Tool.Line.Point.
        /// </summary>
        public double X
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Line.Point.X = value;
            }
        }

        public double Y
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Line.Point.Y = value;

            }
        }

        public double Z
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Line.Point.Z = value;
            }
        }

        /// <summary>
        /// Direction components are stored as entered, without normalization; the result preview
        /// draws a longer line for a longer vector.
        /// </summary>
        public double VX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Line.Vector.X = value;
            }
        }

        public double VY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Line.Vector.Y = value;
            }
        }

        public double VZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.Line.Vector.Z = value;
            }
        }
    }
}
