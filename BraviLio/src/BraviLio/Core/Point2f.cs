/*
 * Single-precision 2D point that defaults to the origin; as a reference type, two variables can
 * hold and mutate the same point.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维点（单精度）
    /// </summary>
    [Serializable]
    public class Point2f
    {
        [PinType(PinType.Both)]
        public float X { set; get; }

        [PinType(PinType.Both)]
        public float Y { set; get; }

        public Point2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Point2f()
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
