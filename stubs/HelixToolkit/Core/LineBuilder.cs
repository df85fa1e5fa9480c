// Stand-in for the HelixToolkit.SharpDX.Core LineBuilder. Written from the callers: it collects
// segment positions and index pairs and hands them out as a LineGeometry3D.
using SharpDX;

namespace HelixToolkit.SharpDX.Core
{
    public class LineBuilder
    {
        private readonly Vector3Collection positions = new Vector3Collection();
        private readonly IntCollection indices = new IntCollection();

        public void AddLine(Vector3 p1, Vector3 p2)
        {
            int i0 = positions.Count;
            positions.Add(p1);
            positions.Add(p2);
            indices.Add(i0);
            indices.Add(i0 + 1);
        }

        /// <summary>A closed polyline of <paramref name="segments"/> segments around
        /// <paramref name="position"/>, in the plane normal to <paramref name="normal"/>.</summary>
        public void AddCircle(Vector3 position, Vector3 normal, float radius, int segments)
        {
            if (segments < 3)
                throw new ArgumentException("A circle needs at least 3 segments.", nameof(segments));
            Vector3 n = normal;
            n.Normalize();
            Vector3 u = n.FindAnyPerpendicular();
            Vector3 v = Vector3.Cross(n, u);
            int i0 = positions.Count;
            for (int i = 0; i < segments; i++)
            {
                double a = 2 * Math.PI * i / segments;
                positions.Add(position + (u * (float)Math.Cos(a) + v * (float)Math.Sin(a)) * radius);
                indices.Add(i0 + i);
                indices.Add(i0 + (i + 1) % segments);
            }
        }

        /// <summary>A line geometry holding copies of the positions and indices built so far;
        /// <paramref name="closed"/> adds a segment from the last position back to the
        /// first.</summary>
        public LineGeometry3D ToLineGeometry3D(bool closed = false)
        {
            var lineIndices = new IntCollection(indices);
            if (closed && positions.Count > 1)
            {
                lineIndices.Add(positions.Count - 1);
                lineIndices.Add(0);
            }
            return new LineGeometry3D
            {
                Positions = new Vector3Collection(positions),
                Indices = lineIndices,
            };
        }

        /// <summary>A grid of unit spacing in the plane normal to <paramref name="plane"/>
        /// through the origin: lines at each whole step from <paramref name="minX"/> to
        /// <paramref name="maxX"/> along one in-plane axis and from <paramref name="minY"/> to
        /// <paramref name="maxY"/> along the other.</summary>
        public static LineGeometry3D GenerateGrid(Vector3 plane, int minX, int maxX, int minY, int maxY)
        {
            Vector3 n = plane;
            n.Normalize();
            Vector3 u = n.FindAnyPerpendicular();
            Vector3 v = Vector3.Cross(n, u);
            var builder = new LineBuilder();
            for (int x = minX; x <= maxX; x++)
                builder.AddLine(u * x + v * minY, u * x + v * maxY);
            for (int y = minY; y <= maxY; y++)
                builder.AddLine(u * minX + v * y, u * maxX + v * y);
            return builder.ToLineGeometry3D();
        }
    }
}
