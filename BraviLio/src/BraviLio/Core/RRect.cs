/*
 * A rotated rectangle given by angle, center and size. The constructor copies center and size into
 * new objects, and the default is a zero-size box at the origin with angle 0.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 旋转矩形：中心、尺寸、角度
    /// </summary>
    [Serializable]
    public class RRect
    {
        /// <summary>
        /// 旋转角度
        /// </summary>
        [PinType(PinType.Both)]
        public double Angle { set; get; }

        /// <summary>
        /// 中心点
        /// </summary>
        [PinType(PinType.Both)]
        public Point2d Center { set; get; }

        /// <summary>
        /// 宽高
        /// </summary>
        [PinType(PinType.Both)]
        public Size2d Size { set; get; }

        public RRect(double angle, Point2d center, Size2d size)
        {
            Angle = angle;
            Center = new Point2d(center.X, center.Y);
            Size = new Size2d(size.Width, size.Height);
        }

        public RRect()
        {
            Angle = 0;
            Center = new Point2d();
            Size = new Size2d();
        }
        public override string ToString()
        {
            // Prints the fields in Center, Size, Angle order, which differs from the constructor's
            // angle-first argument order.
            return $"Center: {Center}, Size: {Size}, Angle: {Angle}";
        }
    }
}
