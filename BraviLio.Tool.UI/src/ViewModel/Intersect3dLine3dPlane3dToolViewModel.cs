/*
 * Exposes the plane coefficients A, B, C, D and the line point and direction of an
 * Intersect3dLine3dPlane3dTool as bindable doubles for its settings panel. Update copies the
 * tool's values in. Every setter stores the value for binding and then writes it into the same
 * tool field, so UI edits change the tool immediately. The tool must be assigned before Update
 * runs, since each setter writes through it.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dPlane3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Intersect3dLine3dPlane3dTool Tool;
        /// <summary>
        /// 初期化
        /// </summary>
        public Intersect3dLine3dPlane3dToolViewModel(Intersect3dLine3dPlane3dTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // Runs through the setters, so each value read from the tool is also written back to
            // it unchanged.
            Update();
        }

        public void Update()
        {
            A = Tool.Plane.A;
            B = Tool.Plane.B;
            C = Tool.Plane.C;
            D = Tool.Plane.D;
            X = Tool.Line.Point.X;
            Y = Tool.Line.Point.Y;
            Z = Tool.Line.Point.Z;

            VX = Tool.Line.Vector.X;
            VY = Tool.Line.Vector.Y;
            VZ = Tool.Line.Vector.Z;
        }

        /// <summary>
        /// No check is made on the coefficients; an all-zero A, B, C is passed to the tool as is.
        /// </summary>
        public double A { get => GetProperty<double>(); set { SetProperty(value); Tool.Plane.A = value; } }
        public double B { get => GetProperty<double>(); set { SetProperty(value); Tool.Plane.B = value; } }
        public double C { get => GetProperty<double>(); set { SetProperty(value); Tool.Plane.C = value; } }
        public double D { get => GetProperty<double>(); set { SetProperty(value); Tool.Plane.D = value; } }
        public double X { get => GetProperty<double>(); set { SetProperty(value); Tool.Line.Point.X = value; } }
        public double Y { get => GetProperty<double>(); set { SetProperty(value); Tool.Line.Point.Y = value; } }
        public double Z { get => GetProperty<double>(); set { SetProperty(value); Tool.Line.Point.Z = value; } }

        public double VX { get => GetProperty<double>(); set { SetProperty(value); Tool.Line.Vector.X = value; } }
        public double VY { get => GetProperty<double>(); set { SetProperty(value); Tool.Line.Vector.Y = value; } }
        public double VZ { get => GetProperty<double>(); set { SetProperty(value); Tool.Line.Vector.Z = value; } }


    }
}
