/*
 * Integer 2D vector that defaults to (0, 0) and prints as (X, Y); it defines no arithmetic
 * operators.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维向量（整数）
    /// </summary>
    [Serializable]
    public class Vec2i
    {
        [PinType(PinType.Both)]
        public int X { set; get; }

        [PinType(PinType.Both)]
        public int Y { set; get; }

        public Vec2i(int x, int y)
        {
            X = x;
            Y = y;
        }

        public Vec2i()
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
