/*
 * Single-precision version of Line2d, built the same way.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维直线（单精度）：线上一点与方向角
    /// </summary>
    [Serializable]
    public class Line2f
    {
        [PinType(PinType.Both)]
        public Point2f Point { set; get; }

        [PinType(PinType.Both)]
        public float Angle { set; get; }

        public Line2f(Point2f point, float angle)
        {
            // Builds a new Point2f from the argument's coordinates, so the line never shares the
            // caller's point; passing null throws NullReferenceException.
            Point = new Point2f(point.X, point.Y);
            Angle = angle;
        }

        public Line2f()
        {
            Point = new Point2f();
            Angle = 0;
        }
        public override string ToString()
        {
            return $"Point: {Point}, Angle: {Angle}";
        }
    }
}
