/*
 * Single-precision counterpart of LineSegment2d; the default segment has both ends at the origin.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维线段（单精度）
    /// </summary>
    [Serializable]
    public class LineSegment2f
    {
        [PinType(PinType.Both)]
        public Point2f StartPoint { set; get; }

        [PinType(PinType.Both)]
        public Point2f EndPoint { set; get; }

        public LineSegment2f(Point2f pt1, Point2f pt2)
        {
            // Copies each endpoint into a new Point2f, so changes to pt1 or pt2 afterwards leave
            // this segment unchanged.
            StartPoint = new Point2f(pt1.X, pt1.Y);
            EndPoint = new Point2f(pt2.X, pt2.Y);
        }

        public LineSegment2f()
        {
            StartPoint = new Point2f();
            EndPoint = new Point2f();
        }
        public override string ToString()
        {
            return $"StartPoint: {StartPoint}, EndPoint: {EndPoint}";
        }
    }
}
