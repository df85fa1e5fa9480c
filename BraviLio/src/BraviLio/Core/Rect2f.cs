/*
 * Single-precision rectangle with the same corner-plus-size layout as Rect2d; nothing checks that
 * W and H are positive.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 矩形（单精度）：左上角 X、Y，宽 W，高 H
    /// </summary>
    [Serializable]
    public class Rect2f
    {
        [PinType(PinType.Both)]
        public float X { set; get; }

        [PinType(PinType.Both)]
        public float Y { set; get; }

        [PinType(PinType.Both)]
        public float W { set; get; }

        [PinType(PinType.Both)]
        public float H { set; get; }

        public Rect2f(float x, float y, float w, float h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        public Rect2f()
        {
            X = 0;
            Y = 0;
            W = 0;
            H = 0;
        }
        public override string ToString()
        {
            // Output order is X, Y, W, H; for example (1.5, 2, 3, 4) spans x from 1.5 to 4.5.
            return $"({X}, {Y}, {W}, {H})";
        }
    }
}
