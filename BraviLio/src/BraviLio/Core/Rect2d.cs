/*
 * Axis-aligned double rectangle given by its top-left corner and its size; values are stored as
 * given, so a negative W or H is kept unchanged.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 矩形（双精度）：左上角 X、Y，宽 W，高 H
    /// </summary>
    [Serializable]
    public class Rect2d
    {
        [PinType(PinType.Both)]
        public double X { set; get; }

        [PinType(PinType.Both)]
        public double Y { set; get; }

        [PinType(PinType.Both)]
        public double W { set; get; }

        [PinType(PinType.Both)]
        public double H { set; get; }

        public Rect2d(double x, double y, double w, double h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        public Rect2d()
        {
            X = 0;
            Y = 0;
            W = 0;
            H = 0;
        }
        public override string ToString()
        {
            // Prints the corner and then the size; for example (10, 20, 30, 40) is a 30 by 40 box
            // whose right edge is at X + W = 40.
            return $"({X}, {Y}, {W}, {H})";
        }
    }
}
