// Stand-in for the HelixToolkit.SharpDX.Core gradient-bitmap helper on the effects manager.
// Written from the callers: it computes the pixels of a linear gradient as raw R8G8B8A8 bytes
// (row by row, top row first); there is no Direct2D device here to draw or encode them.
using SharpDX;
using SharpDX.Direct2D1;
using System.IO;

namespace HelixToolkit.SharpDX.Core
{
    public static class BitmapExtensions
    {
        public static MemoryStream CreateLinearGradientBitmapStream(this IEffectsManager manager, int width, int height,
            Direct2DImageFormat format, Vector2 startPoint, Vector2 endPoint, GradientStop[] gradients)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentOutOfRangeException(width <= 0 ? nameof(width) : nameof(height));
            if (gradients == null || gradients.Length == 0)
                throw new ArgumentException("A gradient needs at least one stop.", nameof(gradients));

            var stops = gradients.OrderBy(s => s.Position).ToArray();
            Vector2 axis = endPoint - startPoint;
            float lengthSquared = axis.LengthSquared();
            var pixels = new byte[width * height * 4];
            int k = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Where the pixel centre falls along the start-to-end axis, 0 to 1.
                    var p = new Vector2(x + 0.5f, y + 0.5f);
                    float t = lengthSquared > 0 ? Vector2.Dot(p - startPoint, axis) / lengthSquared : 0;
                    Color4 c = ColorAt(stops, MathUtil.Clamp(t, 0f, 1f));
                    pixels[k++] = ToByte(c.Red);
                    pixels[k++] = ToByte(c.Green);
                    pixels[k++] = ToByte(c.Blue);
                    pixels[k++] = ToByte(c.Alpha);
                }
            }
            return new MemoryStream(pixels);
        }

        private static Color4 ColorAt(GradientStop[] stops, float t)
        {
            if (t <= stops[0].Position)
                return ToColor4(stops[0]);
            for (int i = 1; i < stops.Length; i++)
            {
                if (t <= stops[i].Position)
                {
                    float span = stops[i].Position - stops[i - 1].Position;
                    float f = span > 0 ? (t - stops[i - 1].Position) / span : 1f;
                    return Color4.Lerp(ToColor4(stops[i - 1]), ToColor4(stops[i]), f);
                }
            }
            return ToColor4(stops[^1]);
        }

        private static Color4 ToColor4(GradientStop stop) => new Color4(stop.Color.R, stop.Color.G, stop.Color.B, stop.Color.A);

        private static byte ToByte(float channel) => (byte)Math.Round(MathUtil.Clamp(channel, 0f, 1f) * 255f);
    }
}
