/*
 * Single-precision counterpart of Circle2d, holding a float center and radius; unlike Circle2d, it
 * has no Clear method.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维圆（单精度）
    /// </summary>
    [Serializable]
    public class Circle2f
    {
        /// <summary>
        /// 圆心
        /// </summary>
        [PinType(PinType.Both)]
        public Point2f Center { set; get; }

        /// <summary>
        /// 半径
        /// </summary>
        [PinType(PinType.Both)]
        public float Radius { set; get; }

        public Circle2f(Point2f center, float radius)
        {
            // Builds a new Point2f from the given coordinates, so later edits to the caller's
            // point do not change the circle.
            Center = new Point2f(center.X, center.Y);
            Radius = radius;
        }

        public Circle2f()
        {
            Center = new Point2f();
            Radius = 0;
        }
        public override string ToString()
        {
            return $"Center: {Center}, Radius: {Radius}";
        }
    }
}
