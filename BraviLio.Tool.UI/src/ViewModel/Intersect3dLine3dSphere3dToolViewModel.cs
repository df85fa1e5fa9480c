/*
 * Exposes the sphere center and radius and the line point and direction of an
 * Intersect3dLine3dSphere3dTool as ten bindable doubles for its settings panel. Update copies the
 * tool's values in. Each setter stores the value for binding, then writes it into the matching
 * tool field, so UI edits reach the tool immediately. The tool has to be assigned before Update
 * runs, because the setters write through it.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dSphere3dToolViewModel : ObservableObjectAction , IDataUpdate
    {
        private Intersect3dLine3dSphere3dTool _tool;
        /// <summary>
        /// 初期化
        /// </summary>
        public Intersect3dLine3dSphere3dToolViewModel(Intersect3dLine3dSphere3dTool tool)
        {
            _tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            Update();
        }

        public void Update()
        {
            // Sphere first, then the line; each assignment also writes the same value back into
            // the tool.
            X = _tool.Sphere.Center.X;
            Y = _tool.Sphere.Center.Y;
            Z = _tool.Sphere.Center.Z;
            Radius = _tool.Sphere.Radius;
            LineX = _tool.Line.Point.X;
            LineY = _tool.Line.Point.Y;
            LineZ = _tool.Line.Point.Z;

            LineVX = _tool.Line.Vector.X;
            LineVY = _tool.Line.Vector.Y;
            LineVZ = _tool.Line.Vector.Z;
        }

        public double X { get => GetProperty<double>(); set { SetProperty(value); _tool.Sphere.Center.X = value; } }
        public double Y { get => GetProperty<double>(); set { SetProperty(value); _tool.Sphere.Center.Y = value; } }
        public double Z { get => GetProperty<double>(); set { SetProperty(value); _tool.Sphere.Center.Z = value; } }
        /// <summary>
        /// Any value, including zero or a negative number, is passed to the tool unchanged; nothing
        /// here checks the radius.
        /// </summary>
        public double Radius { get => GetProperty<double>(); set { SetProperty(value); _tool.Sphere.Radius = value; } }
        public double LineX { get => GetProperty<double>(); set { SetProperty(value); _tool.Line.Point.X = value; } }
        public double LineY { get => GetProperty<double>(); set { SetProperty(value); _tool.Line.Point.Y = value; } }
        public double LineZ { get => GetProperty<double>(); set { SetProperty(value); _tool.Line.Point.Z = value; } }

        public double LineVX { get => GetProperty<double>(); set { SetProperty(value); _tool.Line.Vector.X = value; } }
        public double LineVY { get => GetProperty<double>(); set { SetProperty(value); _tool.Line.Vector.Y = value; } }
        public double LineVZ { get => GetProperty<double>(); set { SetProperty(value); _tool.Line.Vector.Z = value; } }
    }
}
