/*
 * Integer 3D vector that defaults to (0, 0, 0); it is a mutable class with no operators, so
 * holders that share one instance see each other's edits.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维向量（整数）
    /// </summary>
    [Serializable]
    public class Vec3i
    {
        [PinType(PinType.Both)]
        public int X { set; get; }

        [PinType(PinType.Both)]
        public int Y { set; get; }

        [PinType(PinType.Both)]
        public int Z { set; get; }

        public Vec3i(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vec3i()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        public override string ToString()
        {
            return $"({X}, {Y}, {Z})";
        }
    }
}
