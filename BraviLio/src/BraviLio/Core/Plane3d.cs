/*
 * Plane coefficients stored without normalisation; the default all-zero coefficients satisfy the
 * equation for every point, so they describe no single plane.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维平面 A*x + B*y + C*z + D = 0
    /// </summary>
    [Serializable]
    public class Plane3d
    {
        [PinType(PinType.Both)]
        public double A { set; get; }

        [PinType(PinType.Both)]
        public double B { set; get; }

        [PinType(PinType.Both)]
        public double C { set; get; }

        [PinType(PinType.Both)]
        public double D { set; get; }

        public Plane3d(double a, double b, double c, double d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public Plane3d()
        {
            A = 0;
            B = 0;
            C = 0;
            D = 0;
        }
        public override string ToString()
        {
            // Prints the four coefficients in A, B, C, D order; for example (0, 0, 1, -5) is the
            // plane z = 5.
            return $"({A}, {B}, {C}, {D})";
        }
    }
}
