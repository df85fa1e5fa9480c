/*
 * Utility helpers that work on the core's image and 2D geometry types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviLio.Core;

namespace BraviLio.Common.WPF
{
    public static partial class Utility
    {
        /// <summary>
        /// The image to show for a tool image, or null when it holds no pixels.
        /// </summary>
        public static VisionImage GetImage(VisionImage image)
        {
            if (image == null || image.Empty())
                return null;
            return image;
        }

        /// <summary>
        /// Where the infinite line (a point and an angle in degrees) crosses the border of the
        /// rectangle, ordered along the line's direction; an empty list when it misses. For
        /// example, the line through (5,5) at 0° crosses the rectangle (0,0,10,10) at (0,5) and
        /// (10,5).
        /// </summary>
        public static List<Point2d> GetIntersectLineRectangle(Line2d line, Rect2d rect)
        {
            var points = new List<(double t, Point2d p)>();
            if (line == null || rect == null)
                return new List<Point2d>();

            double rad = line.Angle * Math.PI / 180.0;
            double dx = Math.Cos(rad);
            double dy = Math.Sin(rad);
            double px = line.Point.X;
            double py = line.Point.Y;
            double left = rect.X, top = rect.Y, right = rect.X + rect.W, bottom = rect.Y + rect.H;
            const double eps = 1e-9;

            void Add(double t)
            {
                double x = px + t * dx;
                double y = py + t * dy;
                if (x < left - eps || x > right + eps || y < top - eps || y > bottom + eps)
                    return;
                // A corner lies on two edges; keep it once.
                if (points.Any(q => Math.Abs(q.t - t) < eps))
                    return;
                points.Add((t, new Point2d(x, y)));
            }

            if (Math.Abs(dx) > eps)
            {
                Add((left - px) / dx);
                Add((right - px) / dx);
            }
            if (Math.Abs(dy) > eps)
            {
                Add((top - py) / dy);
                Add((bottom - py) / dy);
            }

            return points.OrderBy(q => q.t).Select(q => q.p).ToList();
        }
    }
}
