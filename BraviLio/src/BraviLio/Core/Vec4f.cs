/*
 * Single-precision four-component vector, zero by default, with components stored exactly as
 * assigned and no operators defined.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 四维向量（单精度）
    /// </summary>
    [Serializable]
    public class Vec4f
    {
        [PinType(PinType.Both)]
        public float X { set; get; }

        [PinType(PinType.Both)]
        public float Y { set; get; }

        [PinType(PinType.Both)]
        public float Z { set; get; }

        [PinType(PinType.Both)]
        public float W { set; get; }

        public Vec4f(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Vec4f()
        {
            X = 0;
            Y = 0;
            Z = 0;
            W = 0;
        }
        public override string ToString()
        {
            // Uses current-culture formatting, so the decimal separator inside each number follows
            // the thread's culture.
            return $"({X}, {Y}, {Z}, {W})";
        }
    }
}
