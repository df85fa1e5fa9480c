/*
 * Mutable double 2D vector that defaults to (0, 0); it defines no operators, so it only holds and
 * prints its components.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维向量（双精度）
    /// </summary>
    [Serializable]
    public class Vec2d
    {
        [PinType(PinType.Both)]
        public double X { set; get; }

        [PinType(PinType.Both)]
        public double Y { set; get; }

        public Vec2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vec2d()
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
