/*
 * A 2D segment stored as two separate points; both default to the origin, which gives a
 * zero-length segment.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维线段
    /// </summary>
    [Serializable]
    public class LineSegment2d
    {
        /// <summary>
        /// 线段起点
        /// </summary>
        [PinType(PinType.Both)]
        public Point2d StartPoint { set; get; }

        /// <summary>
        /// 线段终点
        /// </summary>
        [PinType(PinType.Both)]
        public Point2d EndPoint { set; get; }

        public LineSegment2d(Point2d pt1, Point2d pt2)
        {
            // Both endpoints are copied into new Point2d objects, so the segment never shares
            // point instances with the caller; a null argument throws here.
            StartPoint = new Point2d(pt1.X, pt1.Y);
            EndPoint = new Point2d(pt2.X, pt2.Y);
        }

        public LineSegment2d()
        {
            StartPoint = new Point2d();
            EndPoint = new Point2d();
        }
        public override string ToString()
        {
            return $"StartPoint: {StartPoint}, EndPoint: {EndPoint}";
        }
    }
}
