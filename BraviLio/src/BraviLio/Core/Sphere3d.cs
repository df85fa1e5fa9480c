/*
 * A sphere given as a center and a radius; the default is a zero-radius sphere at the origin.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维球
    /// </summary>
    [Serializable]
    public class Sphere3d
    {
        /// <summary>
        /// 球心
        /// </summary>
        [PinType(PinType.Both)]
        public Point3d Center { set; get; }

        /// <summary>
        /// 半径
        /// </summary>
        [PinType(PinType.Both)]
        public double Radius { set; get; }

        public Sphere3d(Point3d center, double radius)
        {
            // Copies the coordinates into a new Point3d so the sphere does not move when the
            // caller edits its point; the radius is stored even if it is negative.
            Center = new Point3d(center.X, center.Y, center.Z);
            Radius = radius;
        }

        public Sphere3d()
        {
            Center = new Point3d();
            Radius = 0;
        }
        public override string ToString()
        {
            return $"Center: {Center}, Radius: {Radius}";
        }
    }
}
