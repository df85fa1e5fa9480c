/*
 * Single-precision 3D vector, zero by default and printed as (X, Y, Z); being a class, it is
 * shared by reference.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维向量（单精度）
    /// </summary>
    [Serializable]
    public class Vec3f
    {
        [PinType(PinType.Both)]
        public float X { set; get; }

        [PinType(PinType.Both)]
        public float Y { set; get; }

        [PinType(PinType.Both)]
        public float Z { set; get; }

        public Vec3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vec3f()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        public override string ToString()
        {
            // Formatting follows the current culture, so the separators inside the numbers can
            // vary by machine.
            return $"({X}, {Y}, {Z})";
        }
    }
}
