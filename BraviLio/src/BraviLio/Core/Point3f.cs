/*
 * Single-precision 3D point, zero on construction and printed as (X, Y, Z).
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维点（单精度）
    /// </summary>
    [Serializable]
    public class Point3f
    {
        [PinType(PinType.Both)]
        public float X { set; get; }

        [PinType(PinType.Both)]
        public float Y { set; get; }

        [PinType(PinType.Both)]
        public float Z { set; get; }

        public Point3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3f()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        public override string ToString()
        {
            // Numbers use the current culture, so under a culture with comma decimals (1.5, 2, 0)
            // prints as (1,5, 2, 0).
            return $"({X}, {Y}, {Z})";
        }
    }
}
