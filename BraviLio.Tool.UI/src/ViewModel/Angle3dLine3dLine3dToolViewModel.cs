/*
 * Exposes the point and direction of both lines of a two-line tool as twelve numeric properties.
 * LineA and LineB each have X, Y and Z for the point and VX, VY and VZ for the direction. Update
 * copies the tool's values into them. Every setter stores its value and writes it straight into
 * the matching field of Tool.LineA or Tool.LineB. Nothing here rebuilds geometry or raises
 * DataChanged.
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

    public class Angle3dLine3dLine3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Model that every setter edits in place.
        /// </summary>
        private Angle3dLine3dLine3dTool Tool;

        public Angle3dLine3dLine3dToolViewModel(Angle3dLine3dLine3dTool tool)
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
            // Going through the setters writes each value back into LineA, leaving it unchanged.
            this.LineAX = this.Tool.LineA.Point.X;
            this.LineAY = this.Tool.LineA.Point.Y;
            this.LineAZ = this.Tool.LineA.Point.Z;

            // LineA's direction as stored in the tool, not normalized.
            this.LineAVX = this.Tool.LineA.Vector.X;
            this.LineAVY = this.Tool.LineA.Vector.Y;
            this.LineAVZ = this.Tool.LineA.Vector.Z;

            // LineB is read the same way as LineA.
            this.LineBX = this.Tool.LineB.Point.X;
            this.LineBY = this.Tool.LineB.Point.Y;
            this.LineBZ = this.Tool.LineB.Point.Z;

            this.LineBVX = this.Tool.LineB.Vector.X;
            this.LineBVY = this.Tool.LineB.Vector.Y;
            this.LineBVZ = this.Tool.LineB.Vector.Z;
        }
        
        /// <summary>
        /// The value is stored for notification before it is written into the tool's point.
        /// </summary>
        public double LineAX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineA.Point.X = value;
            }
        }

        public double LineAY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineA.Point.Y = value;

            }
        }

        public double LineAZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineA.Point.Z = value;
            }
        }

        /// <summary>
        /// Direction components go into Tool.LineA.Vector as entered, with no length check or
        /// normalization.
        /// </summary>
        public double LineAVX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineA.Vector.X = value;
            }
        }

        public double LineAVY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineA.Vector.Y = value;
            }
        }

        public double LineAVZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineA.Vector.Z = value;
            }
        }

        /// <summary>
        /// LineB setters mirror the LineA ones, writing into Tool.LineB.Point.
        /// </summary>
        public double LineBX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineB.Point.X = value;
            }
        }

        public double LineBY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineB.Point.Y = value;

            }
        }

        public double LineBZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineB.Point.Z = value;
            }
        }

        /// <summary>
        /// Direction components go into Tool.LineB.Vector as entered, unnormalized.
        /// </summary>
        public double LineBVX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineB.Vector.X = value;
            }
        }

        public double LineBVY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineB.Vector.Y = value;
            }
        }

        public double LineBVZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                this.Tool.LineB.Vector.Z = value;
            }
        }
    }
}
