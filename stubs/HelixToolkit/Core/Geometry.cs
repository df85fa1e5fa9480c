// Stand-in for the HelixToolkit.SharpDX.Core geometry classes (Geometry3D, MeshGeometry3D,
// LineGeometry3D, PointGeometry3D). Written from the callers: plain holders of vertex data;
// nothing is uploaded or drawn.
namespace HelixToolkit.SharpDX.Core
{
    public abstract class Geometry3D
    {
        public Vector3Collection? Positions { get; set; }

        public IntCollection? Indices { get; set; }

        public Color4Collection? Colors { get; set; }

        /// <summary>Drops the positions, indices and colours.</summary>
        public void ClearAllGeometryData()
        {
            Positions = null;
            Indices = null;
            Colors = null;
        }

        /// <summary>Tells the renderer the vertex data changed; there is no renderer here.</summary>
        public void UpdateVertices()
        {
        }
    }

    /// <summary>Triangles: every three indices name one triangle.</summary>
    public class MeshGeometry3D : Geometry3D
    {
    }

    /// <summary>Line segments: every two indices name one segment.</summary>
    public class LineGeometry3D : Geometry3D
    {
    }

    /// <summary>Points: one per position.</summary>
    public class PointGeometry3D : Geometry3D
    {
    }
}
