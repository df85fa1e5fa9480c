/*
 * Single-precision counterpart of Ellipse2d, with the same meaning for center, full axis lengths
 * and angle; it copies the given center and size on construction.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维椭圆（单精度）：中心、两轴全长、角度
    /// </summary>
    [Serializable]
    public class Ellipse2f
    {
        [PinType(PinType.Both)]
        public Point2f Center { set; get; }

        [PinType(PinType.Both)]
        public Size2f Size { set; get; }

        [PinType(PinType.Both)]
        public float Angle { set; get; }

        public Ellipse2f(Point2f center, Size2f size, float angle)
        {
            Center = new Point2f(center.X, center.Y);
            // Width and Height are copied into a new Size2f; since they are full lengths, a Height
            // of 6 means a semi-axis of 3.
            Size = new Size2f(size.Width, size.Height);
            Angle = angle;
        }

        public Ellipse2f()
        {
            Center = new Point2f();
            Size = new Size2f();
            Angle = 0;
        }
        public override string ToString()
        {
            return $"Center: {Center}, Size: {Size}, Angle: {Angle}";
        }
    }
}
