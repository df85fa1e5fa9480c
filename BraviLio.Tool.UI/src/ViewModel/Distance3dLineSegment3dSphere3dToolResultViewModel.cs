/*
 * Drives the 3D editing view of a segment-to-sphere distance tool. Two handle transforms place the
 * segment's end points, and a scaled and moved unit sphere shows the sphere. Each transform setter
 * writes the dragged values into the tool and raises DataChanged, and the handle setters also
 * rebuild LineModel from the tool's current end points. Update pushes the tool's values out
 * through these same setters.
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

    public class Distance3dLineSegment3dSphere3dToolResultViewModel : GeometryBaseViewModel
    {
        private Distance3dLineSegment3dSphere3dTool Tool;

        /// <summary>
        /// Shares one unit sphere mesh with Model; the handles are drawn at radius 1 because their
        /// transforms only translate.
        /// </summary>
        public MeshGeometry3D PointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException(nameof(Model) + " shoudn't be null");
            set => SetProperty<MeshGeometry3D>(value);
        }

        public Transform3D StartPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException(nameof(ModelTransform) + " shoudn't be null");
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
                // The handle transform holds only a translation, so its matrix offset is the end
                // point itself.
                Tool.LineSegment.StartPoint.X = value.Value.OffsetX;
                Tool.LineSegment.StartPoint.Y = value.Value.OffsetY;
                Tool.LineSegment.StartPoint.Z = value.Value.OffsetZ;
                // Reads both end points from the tool, so the segment follows the dragged handle
                // while the other end stays at the tool's stored value.
                UpdateLineSegment();
                DataChanged?.Invoke();
            }
        }
        public Transform3D EndPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException(nameof(ModelTransform) + " shoudn't be null");
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
                Tool.LineSegment.EndPoint.X = value.Value.OffsetX;
                Tool.LineSegment.EndPoint.Y = value.Value.OffsetY;
                Tool.LineSegment.EndPoint.Z = value.Value.OffsetZ;
                UpdateLineSegment();
                DataChanged?.Invoke();
            }
        }
        public LineGeometry3D LineModel
        {
            get => GetProperty<LineGeometry3D>();
            set => SetProperty<LineGeometry3D>(value);
        }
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
                // UpdateSphere adds the scale before the translation, so this offset is the center
                // and not the center multiplied by the radius.
                Tool.Sphere.Center.X = value.Value.OffsetX;
                Tool.Sphere.Center.Y = value.Value.OffsetY;
                Tool.Sphere.Center.Z = value.Value.OffsetZ;
                var matrix = value.ToMatrix();
                matrix.Decompose(out Vector3 scale, out Quaternion quat, out Vector3 tran);
                // With a unit mesh, the X scale factor equals the radius; only X is read, which
                // assumes uniform scale.
                Tool.Sphere.Radius = scale.X;
                DataChanged?.Invoke();
            }
        }

        public Distance3dLineSegment3dSphere3dToolResultViewModel(Distance3dLineSegment3dSphere3dTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            var builder = new MeshBuilder();
            builder.AddSphere(new Vector3(0, 0, 0), 1.0);
            var mesh = builder.ToMeshGeometry3D();
            PointModel = mesh;
            Model = mesh;
            Update();
        }

        public void Update()
        {
            // The start and end transforms are set first, then the sphere, and the segment is
            // rebuilt last. Each setter reads only the tool, so the order does not change the
            // result, though DataChanged is raised three times.
            StartPointTransform = UpdatePoint(Tool.LineSegment.StartPoint.X, Tool.LineSegment.StartPoint.Y, Tool.LineSegment.StartPoint.Z);
            EndPointTransform = UpdatePoint(Tool.LineSegment.EndPoint.X, Tool.LineSegment.EndPoint.Y, Tool.LineSegment.EndPoint.Z);
            UpdateSphere();
            UpdateLineSegment();
        }

        private void UpdateSphere()
        {
            var group = new System.Windows.Media.Media3D.Transform3DGroup();
            var translation = new TranslateTransform3D(Tool.Sphere.Center.X, Tool.Sphere.Center.Y, Tool.Sphere.Center.Z);
            var scale = new ScaleTransform3D(Tool.Sphere.Radius, Tool.Sphere.Radius, Tool.Sphere.Radius);
            group.Children.Add(scale);
            group.Children.Add(translation);
            ModelTransform = group;
        }

        private System.Windows.Media.Media3D.Transform3DGroup UpdatePoint(double x, double y, double z)
        {
            // Returns a group holding one translation; the handle setters read it back through the
            // group's Value offsets.
            var group = new System.Windows.Media.Media3D.Transform3DGroup();
            var translation = new TranslateTransform3D(x, y, z);
            group.Children.Add(translation);
            return group;
        }

        private void UpdateLineSegment()
        {
            var lineBuilder = new LineBuilder();
            // The tool's double coordinates are cast to float for SharpDX, so any precision loss
            // affects only the drawing.
            var position0 = new Vector3((float)Tool.LineSegment.StartPoint.X, (float)Tool.LineSegment.StartPoint.Y, (float)Tool.LineSegment.StartPoint.Z);
            var position1 = new Vector3((float)Tool.LineSegment.EndPoint.X, (float)Tool.LineSegment.EndPoint.Y, (float)Tool.LineSegment.EndPoint.Z);
            lineBuilder.AddLine(position0, position1);
            LineModel = lineBuilder.ToLineGeometry3D();
        }
    }
}
