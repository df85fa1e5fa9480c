// Stand-in for the HelixToolkit.SharpDX.Core vector helpers: only FindAnyPerpendicular, which
// the callers use.
using SharpDX;

namespace HelixToolkit.SharpDX.Core
{
    public static class VectorExtensions
    {
        /// <summary>A unit vector perpendicular to <paramref name="v"/>: the cross product with
        /// the coordinate axis along which <paramref name="v"/> is smallest.</summary>
        public static Vector3 FindAnyPerpendicular(this Vector3 v)
        {
            float ax = Math.Abs(v.X), ay = Math.Abs(v.Y), az = Math.Abs(v.Z);
            Vector3 axis = ax <= ay && ax <= az ? Vector3.UnitX : (ay <= az ? Vector3.UnitY : Vector3.UnitZ);
            Vector3 p = Vector3.Cross(v, axis);
            p.Normalize();
            return p;
        }
    }
}
