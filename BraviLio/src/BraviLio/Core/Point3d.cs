/*
 * Double-precision 3D point that defaults to the origin and prints as (X, Y, Z); Sphere3d copies
 * its components into a new instance instead of keeping the caller's object.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维点（双精度）
    /// </summary>
    [Serializable]
    public class Point3d
    {
        [PinType(PinType.Both)]
        public double X { set; get; }

        [PinType(PinType.Both)]
        public double Y { set; get; }

        [PinType(PinType.Both)]
        public double Z { set; get; }

        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3d()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        public override string ToString()
        {
            return $"({X}, {Y}, {Z})";
        }
    }
}
