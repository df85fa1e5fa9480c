/*
 * A mutable double-precision 2D point that defaults to the origin and is shared by reference, so
 * types such as Line2d copy its coordinates instead of keeping the instance.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维点（双精度）
    /// </summary>
    [Serializable]
    public class Point2d
    {
        [PinType(PinType.Both)]
        public double X { set; get; }

        [PinType(PinType.Both)]
        public double Y { set; get; }

        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Point2d()
        {
            X = 0;
            Y = 0;
        }
        public override string ToString()
        {
            return $"({X}, {Y})";
        }
    }
}
