/*
 * Drives the 3D preview for a line–sphere intersection tool: a line drawn through the tool's line
 * point, start and end sphere handles that fix its point and direction, and a unit sphere scaled
 * and moved onto the tool's sphere. Moving either handle recomputes the tool's line point and
 * vector from the two handle positions, redraws the line and raises DataChanged. Moving the sphere
 * writes its translation to the center and its x scale to the radius. Update pushes the tool's
 * current state into every handle and model.
 */
using System;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;
using SharpDX;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;
using Quaternion = SharpDX.Quaternion;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dSphere3dToolResultViewModel : GeometryBaseViewModel
    {
        private Intersect3dLine3dSphere3dTool Tool;
        /// <summary>
        /// 描画用の線
        /// </summary>
        public LineGeometry3D LineModel
        {
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set => SetProperty(value);
        }

        /// <summary>
        /// End handle position, kept at Point + Offset * Vector; the tool itself stores only the
        /// point and vector.
        /// </summary>
        private Point3d OffsetPoint;

        /// <summary>
        /// Number of direction vectors between the start and end handles; the handle difference is
        /// divided by it to get the vector back.
        /// </summary>
        private int Offset = Utility.LineOffset;

        /// <summary>
        /// 描画用の球体
        /// </summary>
        public MeshGeometry3D SphereModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        /// <summary>
        /// 描画用の直線モデルの原点上の開始点
        /// </summary>
        public MeshGeometry3D StartPointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("StartPointModel shoudn't be null");
            set => SetProperty(value);
        }
        /// <summary>
        /// 描画用の直線モデルの原点上の開始点
        /// </summary>
        public Transform3D StartPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                Tool.Line.Point.X = value.Value.OffsetX;
                Tool.Line.Point.Y = value.Value.OffsetY;
                Tool.Line.Point.Z = value.Value.OffsetZ;


                // Vector = (end − start) / Offset. With Offset 5, start (1,1,1) and end (6,1,1)
                // give (1,0,0). An Offset of 0 would give infinite or NaN components.
                var vx = (OffsetPoint.X - Tool.Line.Point.X) / Offset;
                var vy = (OffsetPoint.Y - Tool.Line.Point.Y) / Offset;
                var vz = (OffsetPoint.Z - Tool.Line.Point.Z) / Offset;

                var Triangle = new Vec3d(vx, vy, vz);
                Tool.Line.Vector = Triangle;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }
        /// <summary>
        /// 描画用の球体モデルの位置変更
        /// </summary>
        public Transform3D SphereModelTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // The transform's offset is taken as the center. For the scale-then-translate
                // group built by UpdateSphere this holds, because scaling about the origin leaves
                // the translation as the offset.
                Tool.Sphere.Center.X = value.Value.OffsetX;
                Tool.Sphere.Center.Y = value.Value.OffsetY;
                Tool.Sphere.Center.Z = value.Value.OffsetZ;

                Matrix matrix = value.ToMatrix();

                Vector3 scale;
                Quaternion rotation;
                Vector3 translation;
                // The mesh has radius 1, so the decomposed scale is the radius itself. For
                // example, the ScaleTransform3D(3,3,3) from UpdateSphere yields scale.X = 3.
                matrix.Decompose(out scale, out rotation, out translation);

                //Sphereは等方的なスケーリングが行われていると判定
                Tool.Sphere.Radius = scale.X;

                // This setter does not call UpdateSphere, so assigning it from UpdateSphere cannot
                // recurse and needs no guard flag.
                DataChanged?.Invoke();
            }
        }
        /// <summary>
        /// 描画用の直線モデルの原点上の終了点
        /// </summary>
        public MeshGeometry3D EndPointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("EndPointModel shoudn't be null");
            set => SetProperty(value);
        }

        /// <summary>
        /// 描画用の直線モデルの原点上の終了点
        /// </summary>
        public Transform3D EndPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Only the end handle moves; the line point stays and just the direction is
                // recomputed.
                OffsetPoint.X = value.Value.OffsetX;
                OffsetPoint.Y = value.Value.OffsetY;
                OffsetPoint.Z = value.Value.OffsetZ;
                var vx = (OffsetPoint.X - Tool.Line.Point.X) / Offset;
                var vy = (OffsetPoint.Y - Tool.Line.Point.Y) / Offset;
                var vz = (OffsetPoint.Z - Tool.Line.Point.Z) / Offset;

                var Triangle = new Vec3d(vx, vy, vz);
                Tool.Line.Vector = Triangle;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        /// <summary>
        /// 画面呼び出し時と点の位置が変更された時実行される
        /// </summary>
        /// <param name="tool"></param>
        public Intersect3dLine3dSphere3dToolResultViewModel(Intersect3dLine3dSphere3dTool tool)
        {
            Tool = tool;
            // Must be set before Update, because the start handle setter divides against it.
            OffsetPoint = new Point3d(Tool.Line.Point.X + Offset * Tool.Line.Vector.X, Tool.Line.Point.Y + Offset * Tool.Line.Vector.Y, Tool.Line.Point.Z + Offset * Tool.Line.Vector.Z);

            Title = Tool.Name;

            {
                // Radius 0.5 mesh; the same instance serves both handle models.
                var meshBuilder = new MeshBuilder();
                meshBuilder.AddSphere(Vector3.Zero, 0.5, 32, 32);
                var mesh = meshBuilder.ToMeshGeometry3D();
                StartPointModel = mesh;
                EndPointModel = mesh;
            }
            {
                var meshBuilder = new MeshBuilder();
                // Radius 1, so that the scale applied in UpdateSphere equals the sphere's radius.
                meshBuilder.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
                var mesh = meshBuilder.ToMeshGeometry3D();
                SphereModel = mesh;
            }
            // Must run last: it reads Tool and OffsetPoint and fills every transform whose getter
            // refuses null.
            Update();
        }

        public void SetEndPoint()
        {
            OffsetPoint = new Point3d(Tool.Line.Point.X + Offset * Tool.Line.Vector.X, Tool.Line.Point.Y + Offset * Tool.Line.Vector.Y, Tool.Line.Point.Z + Offset * Tool.Line.Vector.Z);
        }
        public void Update()
        {
            // Recomputed first so the start handle setter reproduces the tool's current vector
            // rather than deriving one from a stale end handle.
            SetEndPoint();
            StartPointTransform = new TranslateTransform3D(Tool.Line.Point.X, Tool.Line.Point.Y, Tool.Line.Point.Z);
            EndPointTransform = new TranslateTransform3D(OffsetPoint.X, OffsetPoint.Y, OffsetPoint.Z);
            UpdateLine();
            UpdateSphere();
        }
        private void UpdateLine()
        {
            // Segment Point ± LineLength·Vector, cast to float for SharpDX. Its length scales with
            // the vector's magnitude, and a zero vector collapses it to one point.
            float Distance = Utility.LineLength;
            var point1 = new Vector3((float)Tool.Line.Point.X - Distance * (float)Tool.Line.Vector.X,
                                (float)Tool.Line.Point.Y - Distance * (float)Tool.Line.Vector.Y,
                                (float)Tool.Line.Point.Z - Distance * (float)Tool.Line.Vector.Z);
            var point2 = new Vector3((float)Tool.Line.Point.X + Distance * (float)Tool.Line.Vector.X,
                                (float)Tool.Line.Point.Y + Distance * (float)Tool.Line.Vector.Y,
                                (float)Tool.Line.Point.Z + Distance * (float)Tool.Line.Vector.Z);

            var lineBuilder = new LineBuilder();
            lineBuilder.AddLine(point1, point2);

            LineModel = lineBuilder.ToLineGeometry3D(false);
        }
        private void UpdateSphere()
        {
            // Scale is added before translation, and Transform3DGroup applies children in order,
            // so the sphere is sized about the origin and then moved. Center (2,0,0) with radius 3
            // gives a radius-3 sphere at (2,0,0); the setter then writes that same center and
            // radius back and raises DataChanged.
            var sphereTransform = new Transform3DGroup();
            var SphereTranslationTransform = new TranslateTransform3D(Tool.Sphere.Center.X, Tool.Sphere.Center.Y, Tool.Sphere.Center.Z);
            var scaleTransform = new ScaleTransform3D(Tool.Sphere.Radius, Tool.Sphere.Radius, Tool.Sphere.Radius);
            sphereTransform.Children.Add(scaleTransform);
            sphereTransform.Children.Add(SphereTranslationTransform);

            SphereModelTransform = sphereTransform;
        }
    }
}
