/*
 * Keeps a 3D preview of a line and a plane in step with the tool's model in both directions. The
 * line is shown by two sphere handles: a start handle at the line's point and an end handle Offset
 * direction-lengths along it. Moving either handle rewrites the tool's line, redraws it and raises
 * DataChanged. The plane is a unit quad placed by a scale, rotation and translation built from the
 * plane coefficients and preview size. An outside change to that transform is converted back into
 * the plane and size. Update pushes the model into the handles and shapes.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using HelixToolkit.SharpDX.Core;
    using SharpDX;
    using System;
    using System.Windows;
    using System.Windows.Media.Media3D;
    using BraviLio.Common;
    using BraviLio.Common.WPF;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

    public class Angle3dLine3Plane3dToolResultViewModel : GeometryBaseViewModel
    {
        private Angle3dLine3Plane3dTool Tool;
        /// <summary>
        /// End handle position in world space; together with the line point it fixes the direction
        /// as (OffsetPoint - Point) / Offset.
        /// </summary>
        private Point3d OffsetPoint;
        /// <summary>
        /// True only while UpdatePlane assigns ModelTransform, so that assignment is not converted
        /// back into the plane.
        /// </summary>
        private bool isSettingByCode = false;
        
        /// <summary>
        /// Distance factor between the handles: the end handle sits at Point + Offset * Vector.
        /// </summary>
        private int Offset = Utility.LineOffset;
        public LineGeometry3D LineModel
        {
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set => SetProperty(value);
        }
        public MeshGeometry3D PointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("StartPointModel shoudn't be null");
            set => SetProperty(value);
        }

        public Transform3D StartPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                this.Tool.Line.Point.X = value.Value.OffsetX;
                this.Tool.Line.Point.Y = value.Value.OffsetY;
                this.Tool.Line.Point.Z = value.Value.OffsetZ;

                // Recompute the direction so the end handle stays where it is. With Offset 10, a
                // start moved to (0,0,0) and an end at (10,20,0) give the vector (1,2,0). The
                // vector is not normalized, so its length also sets the drawn line length.
                var x = (OffsetPoint.X - this.Tool.Line.Point.X) / Offset;
                var y = (OffsetPoint.Y - this.Tool.Line.Point.Y) / Offset;
                var z = (OffsetPoint.Z - this.Tool.Line.Point.Z) / Offset;

                var vec = new Vec3d(x, y, z);
                this.Tool.Line.Vector = vec;

                UpdateLine();
                this.DataChanged?.Invoke();
            }
        }

        public Transform3D EndPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                OffsetPoint.X = value.Value.OffsetX;
                OffsetPoint.Y = value.Value.OffsetY;
                OffsetPoint.Z = value.Value.OffsetZ;

                // Same formula as the start setter, but here the start stays fixed and the end has
                // moved.
                var x = (OffsetPoint.X - this.Tool.Line.Point.X) / Offset;
                var y = (OffsetPoint.Y - this.Tool.Line.Point.Y) / Offset;
                var z = (OffsetPoint.Z - this.Tool.Line.Point.Z) / Offset;

                var vec = new Vec3d(x, y, z);
                this.Tool.Line.Vector = vec;

                UpdateLine();
                this.DataChanged?.Invoke();
            }
        }

        public MeshGeometry3D Model
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        public Transform3D ModelTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Only assignments from outside UpdatePlane update the tool. Without this check,
                // UpdatePlane's own transform would be extracted back into the plane and raise
                // DataChanged.
                if (!isSettingByCode)
                {
                    // The Z scale is discarded; the quad lies in z = 0, so only width and height
                    // matter.
                    var (sizeX, sizeY, sizeZ) = TransformUtility.ExtractScaleFromTransform(value);

                    this.Tool.PreviewSize.Width = sizeX;
                    this.Tool.PreviewSize.Height = sizeY;

                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    this.Tool.Plane.A = plane.A;
                    this.Tool.Plane.B = plane.B;
                    this.Tool.Plane.C = plane.C;
                    this.Tool.Plane.D = plane.D;

                    UpdatePlane();
                    this.DataChanged?.Invoke();
                }
            }
        }

        #region Constructor

        public Angle3dLine3Plane3dToolResultViewModel(Angle3dLine3Plane3dTool tool)
        {
            this.Tool = tool;

            // Place the end handle Offset vector-lengths from the line point; with point (1,0,0),
            // vector (0,1,0) and Offset 10 it is (1,10,0).
            OffsetPoint = new Point3d(this.Tool.Line.Point.X + Offset * this.Tool.Line.Vector.X, this.Tool.Line.Point.Y + Offset * this.Tool.Line.Vector.Y, this.Tool.Line.Point.Z + Offset * this.Tool.Line.Vector.Z);

            Title = this.Tool.Name;

            var point = new MeshBuilder();
            var start = new SharpDX.Vector3(0, 0, 0);
            // Sphere mesh of radius 0.5 built at the origin, so a translate transform alone
            // positions each handle.
            point.AddSphere(start, 0.5, 32, 32);
            var sphereMesh = point.ToMeshGeometry3D(); 

            PointModel = sphereMesh;

            var mesh = new MeshBuilder();
            // Unit square centered on the origin in the z = 0 plane, made of two triangles;
            // UpdatePlane scales, rotates and moves it onto the tool's plane.
            var a = new Vector3(-0.5f, -0.5f, 0.0f);
            var b = new Vector3(0.5f, -0.5f, 0.0f);
            var c = new Vector3(0.5f, 0.5f, 0.0f);
            var d = new Vector3(-0.5f, 0.5f, 0.0f);
            mesh.AddTriangle(d, b, a);
            mesh.AddTriangle(c, b, d);

            Model = mesh.ToMeshGeometry3D();

            // Fills every transform and the line model, so their null-throwing getters have values
            // afterwards.
            Update();

        }

        #endregion

        /// <summary>
        /// Recomputes the end handle from the current line point and vector. Update calls it first
        /// so the handle setters that follow rederive the same vector instead of one built from a
        /// stale end point.
        /// </summary>
        public void SetEndPoint()
        {
            OffsetPoint = new Point3d(this.Tool.Line.Point.X + Offset * this.Tool.Line.Vector.X, this.Tool.Line.Point.Y + Offset * this.Tool.Line.Vector.Y, this.Tool.Line.Point.Z + Offset * this.Tool.Line.Vector.Z);
        }

        public void Update()
        {
            SetEndPoint();
            // Each assignment runs its setter, which rederives the vector, rebuilds the line and
            // raises DataChanged.
            StartPointTransform = new TranslateTransform3D { OffsetX = this.Tool.Line.Point.X, OffsetY = this.Tool.Line.Point.Y, OffsetZ = this.Tool.Line.Point.Z };
            EndPointTransform = new TranslateTransform3D { OffsetX = OffsetPoint.X, OffsetY = OffsetPoint.Y, OffsetZ = OffsetPoint.Z };

            UpdateLine();
            UpdatePlane();
        }

        public void UpdatePlane()
        {
            // ScaleZ is 1 because the quad is flat; width and height come from the tool's preview
            // size.
            var size = new ScaleTransform3D { ScaleX = this.Tool.PreviewSize.Width, ScaleY = this.Tool.PreviewSize.Height, ScaleZ = 1 };
            var rotation = TransformUtility.MakeRotationTransformFromPlane(this.Tool.Plane.A, this.Tool.Plane.B, this.Tool.Plane.C);
            var translation = TransformUtility.MakeTranslationTransformFromPlane(this.Tool.Plane.A, this.Tool.Plane.B, this.Tool.Plane.C, this.Tool.Plane.D);

            // Children apply in order: scale the unit quad, then rotate it by the plane's A, B and
            // C, then move it onto the plane.
            Transform3DGroup glue = new Transform3DGroup();
            glue.Children.Add(size);
            glue.Children.Add(rotation);
            glue.Children.Add(translation);

            // The flag makes the setter skip converting this transform back into the plane.
            isSettingByCode = true;
            ModelTransform = glue;
            isSettingByCode = false;
        }

        private void UpdateLine()
        {
            // The segment runs from Point - half * Vector to Point + half * Vector. For example,
            // point (0,0,0), vector (1,0,0) and half 50 draw from (-50,0,0) to (50,0,0).
            var half = Utility.LineLength;
            var xa = (float)this.Tool.Line.Point.X - half * (float)this.Tool.Line.Vector.X;
            var ya = (float)this.Tool.Line.Point.Y - half * (float)this.Tool.Line.Vector.Y;
            var za = (float)this.Tool.Line.Point.Z - half * (float)this.Tool.Line.Vector.Z;

            var xb = (float)this.Tool.Line.Point.X + half * (float)this.Tool.Line.Vector.X;
            var yb = (float)this.Tool.Line.Point.Y + half * (float)this.Tool.Line.Vector.Y;
            var zb = (float)this.Tool.Line.Point.Z + half * (float)this.Tool.Line.Vector.Z;

            var line3d = new LineBuilder();
            var start = new SharpDX.Vector3(xa, ya, za);
            var end = new SharpDX.Vector3(xb, yb, zb);
            line3d.AddLine(start, end);
            LineModel = line3d.ToLineGeometry3D();
        }
    }
}
