/*
 * Exposes the plane coefficients and the cylinder's pose, radius and height as editable properties
 * that write straight through to the tool. Update copies the tool's current values into the
 * properties. Because every setter also writes to the tool, that copy stores the same values back.
 * Euler angles pass through ToDeg on the way in and ToRad on the way out, while all other values
 * pass through unchanged.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dCylinder3dToolViewModel : ObservableObjectAction,IDataUpdate
    {
        private Intersect3dPlane3dCylinder3dTool Tool;

        public Intersect3dPlane3dCylinder3dToolViewModel(Intersect3dPlane3dCylinder3dTool tool)
        {
            this.Tool = tool;
            // The commands are created with target-typed new, so their types come from where they
            // are declared.
            AddCommand = new();
            SubCommand = new();
            ButtonClickCommand = new();
            // This fills the properties from the tool so the form starts with the tool's values.
            Update();
        }


        public void Update()
        {
            A = this.Tool.Plane.A;
            B = this.Tool.Plane.B;
            C = this.Tool.Plane.C;
            D = this.Tool.Plane.D;

            EulerX = this.Tool.Cylinder.Pose.Euler.X.ToDeg();
            EulerY = this.Tool.Cylinder.Pose.Euler.Y.ToDeg();
            EulerZ = this.Tool.Cylinder.Pose.Euler.Z.ToDeg();

            TranslationX = this.Tool.Cylinder.Pose.Translation.X;
            TranslationY = this.Tool.Cylinder.Pose.Translation.Y;
            TranslationZ = this.Tool.Cylinder.Pose.Translation.Z;
            Radius = this.Tool.Cylinder.Radius;
            Height = this.Tool.Cylinder.Height;

        }

        public double A
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Plane.A = value; }
        }

        public double B
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Plane.B = value; }
        }

        public double C
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Plane.C = value; }
        }
        public double D
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Plane.D = value; }
        }

        public double EulerX
        {
            get { return GetProperty<double>(); }
            // The tool gets the value after ToRad, while the form keeps the value it was given.
            // ToDeg and ToRad must therefore stay inverse for a round trip through Update to show
            // the same angle.
            set { SetProperty(value); this.Tool.Cylinder.Pose.Euler.X = value.ToRad(); }
        }

        public double EulerY
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Cylinder.Pose.Euler.Y = value.ToRad(); }
        }

        public double EulerZ
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Cylinder.Pose.Euler.Z = value.ToRad(); }
        }

        public double TranslationX
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Cylinder.Pose.Translation.X = value; }
        }

        public double TranslationY
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Cylinder.Pose.Translation.Y = value; }
        }

        public double TranslationZ
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Cylinder.Pose.Translation.Z = value; }
        }



        public double Radius
        {
            get { return GetProperty<double>(); }
            // No check is made: a zero or negative radius or height goes to the tool exactly as
            // entered.
            set { SetProperty(value); this.Tool.Cylinder.Radius = value; }
        }
        public double Height
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.Cylinder.Height = value; }
        }
    }
}
