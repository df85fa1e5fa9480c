/*
 * Presents the numeric parameters of a line-to-sphere distance tool as bindable doubles: the
 * sphere center, the radius, and the line's point and direction vector. Each setter writes its
 * value straight into the tool. The constructor stores the tool, creates three routed commands and
 * calls Update, which reads every value from the tool into the properties. Since the setters write
 * back, that pass also rewrites the tool with the values it already had.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using System.Windows;
    using System.Windows.Input;
    using MaterialDesignThemes.Wpf;
    using BraviLio;
    using BraviLio.Core;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Tool;

    internal class Distance3dLine3dSphere3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Set once in the constructor before Update runs; every setter dereferences it.
        /// </summary>
        Distance3dLine3dSphere3dTool Tool;
        public Distance3dLine3dSphere3dToolViewModel(Distance3dLine3dSphere3dTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }
        public void Update()
        {
            // The assignments are independent, because each setter touches only one tool field, so
            // their order does not change the result.
            X = Tool.Sphere.Center.X;
            Y = Tool.Sphere.Center.Y;
            Z = Tool.Sphere.Center.Z;
            Radius = Tool.Sphere.Radius;
            LineX = Tool.Line.Point.X;
            LineY = Tool.Line.Point.Y;
            LineZ = Tool.Line.Point.Z;
            // Each vector component is edited on its own and stored as entered. No normalization
            // happens here, so the tool receives exactly the typed values, zero included.
            LineVX = Tool.Line.Vector.X;
            LineVY = Tool.Line.Vector.Y;
            LineVZ = Tool.Line.Vector.Z;
        }

        public double X
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                // This setter writes only the tool and refreshes no 3D view;
                // Distance3dLine3dSphere3dToolResultViewModel shows the change only after its
                // Update runs.
                Tool.Sphere.Center.X = value;
            }
        }
        public double Y
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Sphere.Center.Y = value;
            }
        }
        public double Z
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Sphere.Center.Z = value;
            }
        }
        public double Radius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Sphere.Radius = value;
            }
        }
        public double LineX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Line.Point.X = value;
            }
        }
        public double LineY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Line.Point.Y = value;
            }
        }
        public double LineZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Line.Point.Z = value;
            }
        }
        public double LineVX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Line.Vector.X = value;
            }
        }
        public double LineVY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Line.Vector.Y = value;
            }
        }
        public double LineVZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                Tool.Line.Vector.Z = value;
            }
        }
    }
}
