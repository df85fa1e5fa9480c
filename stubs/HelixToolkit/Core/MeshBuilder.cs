// Stand-in for the HelixToolkit.SharpDX.Core MeshBuilder. Written from the callers: it collects
// triangle positions and indices (no normals or texture coordinates, which no caller reads) and
// hands them out as a MeshGeometry3D.
using SharpDX;

namespace HelixToolkit.SharpDX.Core
{
    public class MeshBuilder
    {
        private readonly Vector3Collection positions = new Vector3Collection();
        private readonly IntCollection indices = new IntCollection();

        public void AddTriangle(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            int i0 = positions.Count;
            positions.Add(p0);
            positions.Add(p1);
            positions.Add(p2);
            AddTriangleIndices(i0, i0 + 1, i0 + 2);
        }

        /// <summary>A UV sphere: <paramref name="phiDiv"/> rings from pole to pole,
        /// <paramref name="thetaDiv"/> segments around.</summary>
        public void AddSphere(Vector3 center, double radius = 1, int thetaDiv = 32, int phiDiv = 32)
        {
            if (thetaDiv < 3 || phiDiv < 2)
                throw new ArgumentException("A sphere needs at least 3 segments around and 2 rings.");
            int i0 = positions.Count;
            int rowLength = thetaDiv + 1;
            for (int i = 0; i <= phiDiv; i++)
            {
                double phi = Math.PI * i / phiDiv;
                for (int j = 0; j <= thetaDiv; j++)
                {
                    double theta = 2 * Math.PI * j / thetaDiv;
                    positions.Add(center + new Vector3(
                        (float)(radius * Math.Sin(phi) * Math.Cos(theta)),
                        (float)(radius * Math.Sin(phi) * Math.Sin(theta)),
                        (float)(radius * Math.Cos(phi))));
                }
            }
            for (int i = 0; i < phiDiv; i++)
            {
                for (int j = 0; j < thetaDiv; j++)
                {
                    int a = i0 + i * rowLength + j;
                    int b = a + rowLength;
                    AddTriangleIndices(a, b, a + 1);
                    AddTriangleIndices(b, b + 1, a + 1);
                }
            }
        }

        /// <summary>An axis-aligned box around <paramref name="center"/>, four corners and two
        /// triangles per face, wound outwards.</summary>
        public void AddBox(Vector3 center, double xlength, double ylength, double zlength)
        {
            Vector3 x = Vector3.UnitX * (float)(xlength / 2);
            Vector3 y = Vector3.UnitY * (float)(ylength / 2);
            Vector3 z = Vector3.UnitZ * (float)(zlength / 2);
            AddFace(center + x, y, z);
            AddFace(center - x, z, y);
            AddFace(center + y, z, x);
            AddFace(center - y, x, z);
            AddFace(center + z, x, y);
            AddFace(center - z, y, x);
        }

        /// <summary>A cylinder of the given radius with its axis from <paramref name="p1"/> to
        /// <paramref name="p2"/>, <paramref name="thetaDiv"/> sides, each end optionally
        /// capped.</summary>
        public void AddCylinder(Vector3 p1, Vector3 p2, double radius, int thetaDiv, bool cap1, bool cap2)
        {
            if (thetaDiv < 3)
                throw new ArgumentException("A cylinder needs at least 3 sides.", nameof(thetaDiv));
            Vector3 axis = p2 - p1;
            axis.Normalize();
            Vector3 u = axis.FindAnyPerpendicular();
            Vector3 v = Vector3.Cross(axis, u);
            int ring1 = positions.Count;
            int ring2 = ring1 + thetaDiv;
            foreach (Vector3 end in new[] { p1, p2 })
            {
                for (int j = 0; j < thetaDiv; j++)
                {
                    double theta = 2 * Math.PI * j / thetaDiv;
                    positions.Add(end + (u * (float)Math.Cos(theta) + v * (float)Math.Sin(theta)) * (float)radius);
                }
            }
            for (int j = 0; j < thetaDiv; j++)
            {
                int next = (j + 1) % thetaDiv;
                AddTriangleIndices(ring1 + j, ring1 + next, ring2 + j);
                AddTriangleIndices(ring1 + next, ring2 + next, ring2 + j);
            }
            if (cap1)
            {
                int c = positions.Count;
                positions.Add(p1);
                for (int j = 0; j < thetaDiv; j++)
                    AddTriangleIndices(c, ring1 + (j + 1) % thetaDiv, ring1 + j);
            }
            if (cap2)
            {
                int c = positions.Count;
                positions.Add(p2);
                for (int j = 0; j < thetaDiv; j++)
                    AddTriangleIndices(c, ring2 + j, ring2 + (j + 1) % thetaDiv);
            }
        }

        /// <summary>A mesh holding copies of the positions and indices built so far.</summary>
        public MeshGeometry3D ToMeshGeometry3D()
        {
            return new MeshGeometry3D
            {
                Positions = new Vector3Collection(positions),
                Indices = new IntCollection(indices),
            };
        }

        // One face of a box: faceCenter ± u ± v, with u × v pointing out of the box.
        private void AddFace(Vector3 faceCenter, Vector3 u, Vector3 v)
        {
            int i0 = positions.Count;
            positions.Add(faceCenter - u - v);
            positions.Add(faceCenter + u - v);
            positions.Add(faceCenter + u + v);
            positions.Add(faceCenter - u + v);
            AddTriangleIndices(i0, i0 + 1, i0 + 2);
            AddTriangleIndices(i0, i0 + 2, i0 + 3);
        }

        private void AddTriangleIndices(int a, int b, int c)
        {
            indices.Add(a);
            indices.Add(b);
            indices.Add(c);
        }
    }
}
