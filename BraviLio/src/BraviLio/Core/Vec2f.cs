/*
 * Single-precision 2D vector that defaults to (0, 0); as a class, copies of a reference see each
 * other's changes to X and Y.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维向量（单精度）
    /// </summary>
    [Serializable]
    public class Vec2f
    {
        [PinType(PinType.Both)]
        public float X { set; get; }

        [PinType(PinType.Both)]
        public float Y { set; get; }

        public Vec2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Vec2f()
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
