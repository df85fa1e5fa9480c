/*
 * A 2D line stored as one point on it plus a direction angle; the default passes through the
 * origin at angle 0.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维直线：线上一点与方向角
    /// </summary>
    [Serializable]
    public class Line2d
    {
        /// <summary>
        /// 点
        /// </summary>
        [PinType(PinType.Both)]
        public Point2d Point { set; get; }

        /// <summary>
        /// 方向角（度）
        /// </summary>
        [PinType(PinType.Both)]
        public double Angle { set; get; }

        public Line2d(Point2d point, double angle)
        {
            // Copies the coordinates into a new Point2d, so later edits to the argument do not
            // move this line.
            Point = new Point2d(point.X, point.Y);
            Angle = angle;
        }

        public Line2d()
        {
            Point = new Point2d();
            Angle = 0;
        }
        public override string ToString()
        {
            return $"Point: {Point}, Angle: {Angle}";
        }
    }
}
