/*
 * Four-component double vector with X, Y, Z and W, zero by default; components are plain settable
 * properties that are stored exactly as assigned.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 四维向量（双精度）
    /// </summary>
    [Serializable]
    public class Vec4d
    {
        [PinType(PinType.Both)]
        public double X { set; get; }

        [PinType(PinType.Both)]
        public double Y { set; get; }

        [PinType(PinType.Both)]
        public double Z { set; get; }

        [PinType(PinType.Both)]
        public double W { set; get; }

        public Vec4d(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Vec4d()
        {
            X = 0;
            Y = 0;
            Z = 0;
            W = 0;
        }
        public override string ToString()
        {
            // Prints all four components in X, Y, Z, W order; for example a vector built as (1, 2,
            // 3, 1) prints as (1, 2, 3, 1).
            return $"({X}, {Y}, {Z}, {W})";
        }
    }
}
