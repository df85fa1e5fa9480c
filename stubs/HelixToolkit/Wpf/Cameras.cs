// Stand-in for the HelixToolkit.Wpf.SharpDX cameras. Written from the callers: plain holders of
// the camera pose and projection settings.
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class ProjectionCamera
    {
        public Point3D Position { get; set; }

        public Vector3D LookDirection { get; set; }

        public Vector3D UpDirection { get; set; }

        public double NearPlaneDistance { get; set; }

        public double FarPlaneDistance { get; set; }
    }

    public class PerspectiveCamera : ProjectionCamera
    {
        public double FieldOfView { get; set; }
    }
}
