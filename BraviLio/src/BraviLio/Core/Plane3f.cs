/*
 * Single-precision plane coefficients, stored exactly as given with no normalisation.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维平面（单精度）A*x + B*y + C*z + D = 0
    /// </summary>
    [Serializable]
    public class Plane3f
    {
        [PinType(PinType.Both)]
        public float A { set; get; }

        [PinType(PinType.Both)]
        public float B { set; get; }

        [PinType(PinType.Both)]
        public float C { set; get; }

        [PinType(PinType.Both)]
        public float D { set; get; }

        /// <summary>
        /// Scaling all four coefficients, for example (0, 0, 2, -10) instead of (0, 0, 1, -5),
        /// describes the same plane but stores different numbers.
        /// </summary>
        public Plane3f(float a, float b, float c, float d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public Plane3f()
        {
            A = 0;
            B = 0;
            C = 0;
            D = 0;
        }
        public override string ToString()
        {
            return $"({A}, {B}, {C}, {D})";
        }
    }
}
