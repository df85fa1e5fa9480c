/*
 * Drives the 3D editing view of a line-to-sphere distance tool. Two draggable handle spheres
 * define the line, and a unit sphere mesh, scaled and moved by a transform, shows the sphere. Each
 * transform setter writes the dragged geometry back into the tool, rebuilds the drawn line and
 * raises DataChanged. The line is kept as a point plus a vector: the start handle sits on the
 * point, and the end handle sits on OffsetPoint, which is the point plus Offset times the vector.
 * Update pushes the tool's values out through these same setters.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using System;
    using System.Windows.Media;
    using SharpDX;
    using BraviLio.Common.WPF;
    using HelixToolkit.SharpDX.Core;
    using System.Windows.Media.Media3D;
    using BraviLio.Core;
    using HelixToolkit.Wpf.SharpDX;
    using Utility = BraviLio.Common.WPF.Utility;
    using Matrix = SharpDX.Matrix;
    using Quaternion = SharpDX.Quaternion;
    using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;
    using BraviLio.Tool;
    using SharpDX.Direct2D1;

    public class Distance3dLine3dSphere3dToolResultViewModel : GeometryBaseViewModel
    {
        private Distance3dLine3dSphere3dTool Tool;
        /// <summary>
        /// World position of the end handle. It is kept equal to Line.Point plus Offset times
        /// Line.Vector, and both handle setters read it to rebuild the vector.
        /// </summary>
        private Point3d OffsetPoint;

        public MeshGeometry3D Model
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException(nameof(Model) + " shoudn't be null");
            set => SetProperty<MeshGeometry3D>(value);
        }

        public System.Windows.Media.Media3D.Transform3D ModelTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException(nameof(ModelTransform) + " shoudn't be null");
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
                // The matrix offset is read as the center, which holds because the group from
                // UpdateSphere translates after scaling.
                Tool.Sphere.Center.X = value.Value.OffsetX;
                Tool.Sphere.Center.Y = value.Value.OffsetY;
                Tool.Sphere.Center.Z = value.Value.OffsetZ;
                var matrix = value.ToMatrix();
                matrix.Decompose(out Vector3 scale, out Quaternion quat, out Vector3 tran);
                // The mesh is a unit sphere, so the X scale factor is the radius; only X is read,
                // which assumes the three scale factors are equal.
                Tool.Sphere.Radius = scale.X;
                DataChanged?.Invoke();
            }
        }

        public LineGeometry3D LineModel
        {
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException(nameof(LineModel) + " shoudn't be null");
            set => SetProperty<LineGeometry3D>(value);
        }

        public MeshGeometry3D StartPointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException(nameof(StartPointModel) + " shoudn't be null");
            set => SetProperty<MeshGeometry3D>(value);
        }

        public System.Windows.Media.Media3D.Transform3D StartPointTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException(nameof(StartPointTransform) + " shoudn't be null");
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
                Tool.Line.Point.X = value.Value.OffsetX;
                Tool.Line.Point.Y = value.Value.OffsetY;
                Tool.Line.Point.Z = value.Value.OffsetZ;
                // Rebuilds the vector so that the end handle stays where it is. For example, with
                // Offset at 10, a point moved to (0,0,0) and the end handle at (20,0,0) give a
                // vector of (2,0,0). The vector's length therefore follows the handle distance and
                // is not normalized.
                var vecX = (OffsetPoint.X - Tool.Line.Point.X) / Offset;
                var vecY = (OffsetPoint.Y - Tool.Line.Point.Y) / Offset;
                var vecZ = (OffsetPoint.Z - Tool.Line.Point.Z) / Offset;
                Vec3d vec3d = new Vec3d(vecX, vecY, vecZ);
                Tool.Line.Vector = vec3d;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        public MeshGeometry3D EndPointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException(nameof(EndPointModel) + " shoudn't be null");
            set => SetProperty<MeshGeometry3D>(value);
        }

        public System.Windows.Media.Media3D.Transform3D EndPointTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException(nameof(EndPointTransform) + " shoudn't be null");
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
                OffsetPoint.X = value.Value.OffsetX;
                OffsetPoint.Y = value.Value.OffsetY;
                OffsetPoint.Z = value.Value.OffsetZ;
                // Uses the same derivation as the start handle, but here the point stays fixed and
                // the new OffsetPoint sets both the direction and the length.
                var vecX = (OffsetPoint.X - Tool.Line.Point.X) / Offset;
                var vecY = (OffsetPoint.Y - Tool.Line.Point.Y) / Offset;
                var vecZ = (OffsetPoint.Z - Tool.Line.Point.Z) / Offset;
                Vec3d vec3d = new Vec3d(vecX, vecY, vecZ);
                Tool.Line.Vector = vec3d;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this value is already set when
        /// the constructor computes OffsetPoint.
        /// </summary>
        private int Offset = Utility.LineOffset;

        public Distance3dLine3dSphere3dToolResultViewModel(Distance3dLine3dSphere3dTool tool)
        {
            Tool = tool;
            OffsetPoint = new Point3d(Tool.Line.Point.X + (Offset * Tool.Line.Vector.X), Tool.Line.Point.Y + (Offset * Tool.Line.Vector.Y), Tool.Line.Point.Z + (Offset * Tool.Line.Vector.Z));
            Title = Tool.Name;
            var pointBuilder = new MeshBuilder();
            // Both handle models share one 0.5-radius mesh; their positions come only from the
            // handle transforms.
            pointBuilder.AddSphere(Vector3.Zero, 0.5);
            var linePointModel = pointBuilder.ToMeshGeometry3D();
            StartPointModel = linePointModel;
            EndPointModel = linePointModel;
            var builder = new MeshBuilder();
            // The mesh has radius 1 so that ModelTransform's uniform scale equals the tool's
            // radius.
            builder.AddSphere(new Vector3(0, 0, 0), 1.0);
            var mesh = builder.ToMeshGeometry3D();
            Model = mesh;
            Update();
        }

        public void SetEndPoint()
        {
            OffsetPoint = new Point3d(Tool.Line.Point.X + (Offset * Tool.Line.Vector.X), Tool.Line.Point.Y + (Offset * Tool.Line.Vector.Y), Tool.Line.Point.Z + (Offset * Tool.Line.Vector.Z));
        }

        public void Update()
        {
            // This call must come first. The start handle setter rebuilds Line.Vector from
            // OffsetPoint, so a stale OffsetPoint would overwrite the tool's vector instead of
            // reproducing it.
            SetEndPoint();
            StartPointTransform = new TranslateTransform3D(Tool.Line.Point.X, Tool.Line.Point.Y, Tool.Line.Point.Z);
            EndPointTransform = new TranslateTransform3D(OffsetPoint.X, OffsetPoint.Y, OffsetPoint.Z);
            UpdateLine();
            UpdateSphere();
        }

        private void UpdateLine()
        {
            var offset = Utility.LineLength;
            // Draws a segment from Point minus LineLength times Vector to Point plus LineLength
            // times Vector, so the drawn length grows with the vector's magnitude. Values are cast
            // to float for SharpDX.
            var startX = (float)Tool.Line.Point.X - offset * (float)Tool.Line.Vector.X;
            var startY = (float)Tool.Line.Point.Y - offset * (float)Tool.Line.Vector.Y;
            var startZ = (float)Tool.Line.Point.Z - offset * (float)Tool.Line.Vector.Z;
            var endX = (float)Tool.Line.Point.X + offset * (float)Tool.Line.Vector.X;
            var endY = (float)Tool.Line.Point.Y + offset * (float)Tool.Line.Vector.Y;
            var endZ = (float)Tool.Line.Point.Z + offset * (float)Tool.Line.Vector.Z;
            var lineBuilder = new LineBuilder();
            var position0 = new Vector3(startX, startY, startZ);
            var position1 = new Vector3(endX, endY, endZ);
            lineBuilder.AddLine(position0, position1);
            LineModel = lineBuilder.ToLineGeometry3D();
        }

        private void UpdateSphere()
        {
            var group = new System.Windows.Media.Media3D.Transform3DGroup();
            var translation = new TranslateTransform3D(Tool.Sphere.Center.X, Tool.Sphere.Center.Y, Tool.Sphere.Center.Z);
            var scale = new ScaleTransform3D(Tool.Sphere.Radius, Tool.Sphere.Radius, Tool.Sphere.Radius);
            // Scale is added before translation, so the radius does not multiply the center.
            group.Children.Add(scale);
            group.Children.Add(translation);
            ModelTransform = group;
        }
    }
}
