// Stand-in for the HelixToolkit.Wpf.SharpDX conversions between WPF Media3D/colour types and
// SharpDX types. Written from the callers. Both matrix types act on row vectors with the
// translation in the fourth row, so the elements map one to one.
using System.Windows.Media;
using System.Windows.Media.Media3D;
using global::SharpDX;
using Color = System.Windows.Media.Color;
using Matrix = SharpDX.Matrix;

namespace HelixToolkit.Wpf.SharpDX
{
    public static class Media3DExtension
    {
        public static Matrix ToMatrix(this Transform3D transform) => transform.Value.ToMatrix();

        public static Matrix ToMatrix(this Matrix3D m)
        {
            return new Matrix(
                (float)m.M11, (float)m.M12, (float)m.M13, (float)m.M14,
                (float)m.M21, (float)m.M22, (float)m.M23, (float)m.M24,
                (float)m.M31, (float)m.M32, (float)m.M33, (float)m.M34,
                (float)m.OffsetX, (float)m.OffsetY, (float)m.OffsetZ, (float)m.M44);
        }

        public static Matrix3D ToMatrix3D(this Matrix m)
        {
            return new Matrix3D(
                m.M11, m.M12, m.M13, m.M14,
                m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34,
                m.M41, m.M42, m.M43, m.M44);
        }

        public static Color4 ToColor4(this Color color)
        {
            return new Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        public static Color ToColor(this Color4 color)
        {
            return Color.FromArgb(ToByte(color.Alpha), ToByte(color.Red), ToByte(color.Green), ToByte(color.Blue));
        }

        private static byte ToByte(float channel) => (byte)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f);
    }
}
