/*
 * Integer 2D point that defaults to (0, 0) and prints as (X, Y); instances are shared by
 * reference, so a change made through one holder is seen by every other holder.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维点（整数，像素坐标）
    /// </summary>
    [Serializable]
    public class Point2i
    {
        [PinType(PinType.Both)]
        public int X { set; get; }

        [PinType(PinType.Both)]
        public int Y { set; get; }

        public Point2i(int x, int y)
        {
            X = x;
            Y = y;
        }

        public Point2i()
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
