/*
 * Exposes the tool's plane coefficients and its sphere center and radius as bindable numbers for
 * an editor. Update copies the tool's values into the properties. Each setter stores its value and
 * then writes it straight into the tool, so the tool always holds the last edit. The constructor
 * creates the three commands and calls Update once. Those assignments pass through the setters and
 * write the same values back into the tool.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class Intersect3dPlane3dSphere3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Shared geometry that Update reads and every setter writes.
        /// </summary>
        Intersect3dPlane3dSphere3dTool _tool;

        public Intersect3dPlane3dSphere3dToolViewModel(Intersect3dPlane3dSphere3dTool tool)
        {
            _tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();

            // Seeds the properties from the tool; the write-back through the setters leaves the
            // tool's values unchanged.
            Update();
        }

        public void Update()
        {
            A = _tool.Plane.A;
            B = _tool.Plane.B;
            C = _tool.Plane.C;
            D = _tool.Plane.D;

            X = _tool.Sphere.Center.X;
            Y = _tool.Sphere.Center.Y;
            Z = _tool.Sphere.Center.Z;
            Radius = _tool.Sphere.Radius;
        }

        public double A
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // Written through with no check, so the tool receives each coefficient as entered.
                _tool.Plane.A = value;
            }
        }

        public double B
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Plane.B = value;
            }
        }

        public double C
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Plane.C = value;
            }
        }

        public double D
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Plane.D = value;
            }
        }

        public double X
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Sphere.Center.X = value;
            }
        }

        public double Y
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Sphere.Center.Y = value;
            }
        }

        public double Z
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Sphere.Center.Z = value;
            }
        }

        public double Radius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // No range check: a zero or negative radius reaches the tool as entered.
                _tool.Sphere.Radius = value;
            }
        }
    }
}
