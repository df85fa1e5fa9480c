/*
 * Backs an editing view for a checkerboard tool. Each editable property mirrors one tool setting
 * and writes the new value straight into the CalibCheckerboardTool as it is set. Update pulls the
 * tool's current values into the properties, and because every assignment goes through those
 * setters, it also writes the same values back. Display toggles and the destination-rectangle flag
 * are also reported through PropertyChageAction so a listener can redraw. The Enable flags are
 * only refreshed by Update.
 */
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using BraviLio.Tool.UI.Properties;

    public class CalibCheckerboardToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CalibCheckerboardTool Tool;

        /// <summary>
        /// The tool must be stored before Update runs, because every setter Update triggers
        /// dereferences Tool.
        /// </summary>
        public CalibCheckerboardToolViewModel(CalibCheckerboardTool tool)
        {
            Tool = tool;
            Update();
            // Both display toggles start on, and each assignment also fires PropertyChageAction if
            // a handler is already attached.
            ShowCalibratedAxes = true;
            ShowCalibratedPoint = true;
            ButtonClickCommand = new RoutedCommand();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }

        public void Update()
        {
            // Each line goes through a setter that writes the same value back into the tool, so a
            // call leaves the tool's values as they were.
            this.BoardHeight = Tool.BoardSize.Height;
            this.BoardWidth = Tool.BoardSize.Width;
            this.SquareHeight = Tool.SquareSize.Height;
            this.SquareWidth = Tool.SquareSize.Width;
            this.OriginX = Tool.OriginX;
            this.OriginY = Tool.OriginY;
            this.RotationX = Tool.Rotation;
            // Each of these four assignments rebuilds Tool.DestinationRectangle from its current
            // fields plus the one assigned. Because the assigned values equal the current ones,
            // the rectangle ends up with the same fields.
            this.DestinationRectangleOriginX = Tool.DestinationRectangle.X;
            this.DestinationRectangleOriginY = Tool.DestinationRectangle.Y;

            this.DestinationRectangleWidth = Tool.DestinationRectangle.W;
            this.DestinationRectangleHeight = Tool.DestinationRectangle.H;

            this.WarpingScale = Tool.WarpingScale;
            this.WarpingRotation = Tool.WarpingRotation;

            this.IsDestinationRectangle = Tool.IsDestinationRectangle;

            // Calibrating is offered only when the tool already holds a calibration image, and
            // grabbing only when it has an input image. These flags are not written back to the
            // tool.
            this.EnableCalibrate = Tool.CalibrationImage != null;

            this.EnableGrabImage = Tool.InputImage != null;

        }

        /// <summary>
        /// Besides updating the tool, the change is passed to PropertyChageAction with the property
        /// name and new value so a listener can react.
        /// </summary>
        public bool IsDestinationRectangle
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.IsDestinationRectangle = value;
                PropertyChageAction?.Invoke(nameof(IsDestinationRectangle), value);
            }
        }

        /// <summary>
        /// Board and square sizes are written into the members of the tool's BoardSize and
        /// SquareSize objects rather than by assigning new ones.
        /// </summary>
        public int BoardWidth
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.BoardSize.Width = value;
            }
        }

        public int BoardHeight
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.BoardSize.Height = value;
            }
        }

        public int SquareWidth
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.SquareSize.Width = value;
            }
        }

        public int SquareHeight
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.SquareSize.Height = value;
            }
        }

        public double OriginX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OriginX = value;
            }
        }

        public double OriginY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OriginY = value;
            }
        }

        /// <summary>
        /// This view-model name differs from the tool field it drives: it maps onto Tool.Rotation.
        /// </summary>
        public double RotationX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Rotation = value;
            }
        }

        public int DestinationRectangleOriginX
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // A new Rect2i replaces the tool's rectangle, keeping the three other fields. For
                // example, with (10, 20, 100, 50), setting origin X to 15 gives (15, 20, 100, 50).
                Tool.DestinationRectangle = new Rect2i(value, Tool.DestinationRectangle.Y, Tool.DestinationRectangle.W, Tool.DestinationRectangle.H);
            }
        }

        public int DestinationRectangleOriginY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.DestinationRectangle = new Rect2i(Tool.DestinationRectangle.X, value, Tool.DestinationRectangle.W, Tool.DestinationRectangle.H);
            }
        }

        public int DestinationRectangleWidth
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.DestinationRectangle = new Rect2i(Tool.DestinationRectangle.X, Tool.DestinationRectangle.Y, value, Tool.DestinationRectangle.H);
            }
        }

        public int DestinationRectangleHeight
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.DestinationRectangle = new Rect2i(Tool.DestinationRectangle.X, Tool.DestinationRectangle.Y, Tool.DestinationRectangle.W, value);
            }
        }

        public float WarpingScale
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.WarpingScale = value;
            }
        }

        public double WarpingRotation
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.WarpingRotation = value;
            }
        }

        /// <summary>
        /// Only stores the flag for binding; nothing in the tool changes.
        /// </summary>
        public bool EnableCalibrate
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        public bool EnableGrabImage
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// This toggle affects only what is drawn: it stores the flag and notifies
        /// PropertyChageAction, without touching the tool.
        /// </summary>
        public bool ShowCalibratedAxes
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowCalibratedAxes), value);
            }
        }

        public bool ShowCalibratedPoint
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowCalibratedPoint), value);
            }
        }

    }
}
