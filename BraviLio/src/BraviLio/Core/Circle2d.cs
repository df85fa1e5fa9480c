/*
 * Describes a 2D circle in double precision by center and radius; the constructors and Clear
 * assign a newly built Point2d rather than reusing one passed in.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维圆
    /// </summary>
    [Serializable]
    public class Circle2d
    {
        /// <summary>
        /// 圆心
        /// </summary>
        [PinType(PinType.Both)]
        public Point2d Center { set; get; }

        /// <summary>
        /// 半径
        /// </summary>
        [PinType(PinType.Both)]
        public double Radius { set; get; }

        public Circle2d(Point2d center, double radius)
        {
            // Copies X and Y into a new point, so the circle holds no reference to the caller's
            // center.
            Center = new Point2d(center.X, center.Y);
            Radius = radius;
        }

        public Circle2d()
        {
            Center = new Point2d();
            Radius = 0;
        }

        /// <summary>
        /// 清空：圆心归零，半径归零
        /// </summary>
        public void Clear()
        {
            // Replaces the center instead of editing it, so a Point2d read from the circle earlier
            // keeps its old values, and the circle ends in the same state as after the
            // parameterless constructor.
            Center = new Point2d();
            Radius = 0;
        }
        public override string ToString()
        {
            return $"Center: {Center}, Radius: {Radius}";
        }
    }
}
