/*
 * A mutable value type holding six double properties of a perspective intrinsic, including
 * IntrinsicWidth and IntrinsicHeight.
 */
namespace BraviLio.Camera
{
    public struct PerspectiveIntrinsic
    {
        public double Fx { set; get; }
        public double Fy { set; get; }
        public double Cx { set; get; }
        public double Cy { set; get; }
        public double IntrinsicWidth { set; get; }
        public double IntrinsicHeight { set; get; }
    }
}
