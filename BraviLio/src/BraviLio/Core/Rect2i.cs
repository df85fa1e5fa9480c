/*
 * Integer rectangle in corner-plus-size form, all zero by default and stored without validation.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 矩形（整数）：左上角 X、Y，宽 W，高 H
    /// </summary>
    [Serializable]
    public class Rect2i
    {
        [PinType(PinType.Both)]
        public int X { set; get; }

        [PinType(PinType.Both)]
        public int Y { set; get; }

        [PinType(PinType.Both)]
        public int W { set; get; }

        [PinType(PinType.Both)]
        public int H { set; get; }

        public Rect2i(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        public Rect2i()
        {
            X = 0;
            Y = 0;
            W = 0;
            H = 0;
        }
        public override string ToString()
        {
            // Prints X, Y, W, H; for (5, 5, 10, 20) the far corner is at (X + W, Y + H) = (15,
            // 25).
            return $"({X}, {Y}, {W}, {H})";
        }
    }
}
