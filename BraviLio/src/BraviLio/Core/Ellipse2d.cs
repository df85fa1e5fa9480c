/*
 * Describes a rotated 2D ellipse in double precision by center, full axis lengths and angle; the
 * constructor copies the given center and size into new objects.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维椭圆：中心、轴长（宽为一轴全长，高为另一轴全长）、角度
    /// </summary>
    [Serializable]
    public class Ellipse2d
    {
        /// <summary>
        /// 中心
        /// </summary>
        [PinType(PinType.Both)]
        public Point2d Center { set; get; }

        /// <summary>
        /// 两轴全长
        /// </summary>
        [PinType(PinType.Both)]
        public Size2d Size { set; get; }

        /// <summary>
        /// 旋转角度
        /// </summary>
        [PinType(PinType.Both)]
        public double Angle { set; get; }

        public Ellipse2d(Point2d center, Size2d size, double angle)
        {
            Center = new Point2d(center.X, center.Y);
            // Size holds full lengths, so a Width of 10 means a semi-axis of 5 along that axis.
            Size = new Size2d(size.Width, size.Height);
            // The angle is stored as given, with no wrapping into any range.
            Angle = angle;
        }

        public Ellipse2d()
        {
            Center = new Point2d();
            Size = new Size2d();
            Angle = 0;
        }
        public override string ToString()
        {
            return $"Center: {Center}, Size: {Size}, Angle: {Angle}";
        }
    }
}
