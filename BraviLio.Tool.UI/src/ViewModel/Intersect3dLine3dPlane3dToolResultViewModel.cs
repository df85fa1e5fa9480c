/*
 * Drives the 3D preview for a line–plane intersection tool: a line drawn through the tool's line
 * point, sphere handles at its start and end, and a unit square placed on the tool's plane. Moving
 * the start or end handle sets its transform, whose setter recomputes the tool's line point and
 * vector, redraws the line and raises DataChanged. Moving the square reads its scale and plane
 * back into the tool, then rebuilds its transform from that plane. Update pushes the tool's state
 * into every handle and model, and isSettingByCode stops the square's rebuild from feeding back
 * into itself.
 */
using HelixToolkit.SharpDX.Core;
using SharpDX;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dPlane3dToolResultViewModel : GeometryBaseViewModel
    {
        private Intersect3dLine3dPlane3dTool Tool;
        /// <summary>
        /// True only while UpdatePlane assigns ModelTransform. The setter then skips reading the
        /// plane back and does not call UpdatePlane again, which would otherwise recurse without
        /// end.
        /// </summary>
        private bool isSettingByCode;
        /// <summary>
        /// 描画用の線  
        /// </summary>
        public LineGeometry3D LineModel
        {
            // Each model and transform getter here throws instead of returning null, so they must
            // not be read before the constructor has set them.
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set => SetProperty(value);
        }
        /// <summary>
        /// Number of direction vectors between the start and end handles: the end handle sits at
        /// Point + Offset * Vector, and dividing the handle difference by Offset recovers the
        /// vector.
        /// </summary>
        private int Offset = Utility.LineOffset;
        /// <summary>
        /// 描画用の球体
        /// </summary>
        public MeshGeometry3D PointModel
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
                // Only the transform's translation is used; any rotation or scale on the handle is
                // ignored.
                Tool.Line.Point.X = value.Value.OffsetX;
                Tool.Line.Point.Y = value.Value.OffsetY;
                Tool.Line.Point.Z = value.Value.OffsetZ;
                // Vector = (end handle − new start) / Offset. With Offset 10, start (0,0,0) and
                // end (10,5,0) give (1,0.5,0). An Offset of 0 would make these components infinite
                // or NaN.
                var vx = (OffsetPoint.X - Tool.Line.Point.X) / Offset;
                var vy = (OffsetPoint.Y - Tool.Line.Point.Y) / Offset;
                var vz = (OffsetPoint.Z - Tool.Line.Point.Z) / Offset;

                var Vector = new Vec3d(vx, vy, vz);
                Tool.Line.Vector = Vector;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }
        /// <summary>
        /// End handle position, kept here because the tool itself stores only a point and a vector.
        /// </summary>
        Point3d OffsetPoint;
        /// <summary>
        /// 描画用の直線モデルの原点上の終了点
        /// </summary>
        public Transform3D EndPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Only the end handle moves, so the line point stays fixed and just the direction
                // is recomputed.
                this.OffsetPoint.X = value.Value.OffsetX;
                this.OffsetPoint.Y = value.Value.OffsetY;
                this.OffsetPoint.Z = value.Value.OffsetZ;

                var vx = (OffsetPoint.X - Tool.Line.Point.X) / Offset;
                var vy = (OffsetPoint.Y - Tool.Line.Point.Y) / Offset;
                var vz = (OffsetPoint.Z - Tool.Line.Point.Z) / Offset;

                var Vector = new Vec3d(vx, vy, vz);
                Tool.Line.Vector = Vector;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        /// <summary>
        /// 描画用の板モデル
        /// </summary>
        public MeshGeometry3D Model
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        /// <summary>
        /// 板モデルの位置変更
        /// </summary>
        public Transform3D ModelTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);

                // For user edits, the scale gives the square's preview width and height, and the
                // whole transform gives the plane coefficients A to D.
                if (!isSettingByCode)
                {
                    (double width, double height, double depth) = TransformUtility.ExtractScaleFromTransform(value);

                    Tool.PreviewSize.Width = width;
                    Tool.PreviewSize.Height = height;

                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    Tool.Plane.A = plane.A;
                    Tool.Plane.B = plane.B;
                    Tool.Plane.C = plane.C;
                    Tool.Plane.D = plane.D;

                    // Rebuilds the transform from the stored plane so the square shows exactly
                    // what the tool now holds; the flag set inside UpdatePlane stops this from
                    // recursing.
                    UpdatePlane();
                    DataChanged?.Invoke();
                }
            }
        }
        /// <summary>
        /// 画面呼び出し時と点の位置が変更された時実行される
        /// </summary>
        /// <param name="tool"></param>
        public Intersect3dLine3dPlane3dToolResultViewModel(Intersect3dLine3dPlane3dTool tool)
        {
            Tool = tool;
            // End handle = point + Offset * vector. With point (1,2,3), vector (0,0,1) and Offset
            // 10 it is (1,2,13). It is needed before Update, because the start handle setter reads
            // it.
            OffsetPoint = new Point3d(Tool.Line.Point.X + Offset * Tool.Line.Vector.X, Tool.Line.Point.Y + Offset * Tool.Line.Vector.Y, Tool.Line.Point.Z + Offset * Tool.Line.Vector.Z);

            Title = Tool.Name;

            {
                var MeshBuilder = new MeshBuilder();
                MeshBuilder.AddSphere(Vector3.Zero, 0.5, 32, 32);
                var mesh = MeshBuilder.ToMeshGeometry3D();
                PointModel = mesh;
            }
            {
                // A 1 × 1 square from −0.5 to 0.5 on z = 0, made of two triangles. Scaling it by
                // the preview width and height gives a rectangle of exactly that size.
                var meshBuilder = new MeshBuilder();
                var p0 = new Vector3(-0.5f, -0.5f, 0.0f);
                var p1 = new Vector3(0.5f, -0.5f, 0.0f);
                var p2 = new Vector3(0.5f, 0.5f, 0.0f);
                var p3 = new Vector3(-0.5f, 0.5f, 0.0f);
                meshBuilder.AddTriangle(p3, p1, p0);
                meshBuilder.AddTriangle(p2, p1, p3);

                Model = meshBuilder.ToMeshGeometry3D();
            }
            // Must come last: it reads Tool and OffsetPoint, and it sets the transforms whose
            // getters refuse null.
            Update();
        }

        public void SetEndPoint()
        {
            OffsetPoint = new Point3d(Tool.Line.Point.X + Offset * Tool.Line.Vector.X, Tool.Line.Point.Y + Offset * Tool.Line.Vector.Y, Tool.Line.Point.Z + Offset * Tool.Line.Vector.Z);

        }
        public void Update()
        {
            // SetEndPoint must run first. Setting StartPointTransform recomputes the vector from
            // OffsetPoint, so a stale end handle would change the tool's direction; a fresh one
            // reproduces the vector up to rounding.
            SetEndPoint();
            StartPointTransform = new TranslateTransform3D(Tool.Line.Point.X, Tool.Line.Point.Y, Tool.Line.Point.Z);
            EndPointTransform = new TranslateTransform3D(OffsetPoint.X, OffsetPoint.Y, OffsetPoint.Z);
            UpdateLine();
            UpdatePlane();
        }
        /// <summary>
        /// Builds scale, then rotation toward the normal A, B, C, then translation from A to D.
        /// Transform3DGroup applies its children in order, so the square is sized before it is
        /// turned and moved; for example, width 4 and height 2 give a 4 × 2 rectangle lying on the
        /// plane.
        /// </summary>
        public void UpdatePlane()
        {

            var scaleTransform = new ScaleTransform3D(Tool.PreviewSize.Width, Tool.PreviewSize.Height, 1);
            var SphereRotationTransform = TransformUtility.MakeRotationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C);
            var planeTranslationTransform = TransformUtility.MakeTranslationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C, Tool.Plane.D);
            var group = new Transform3DGroup();
            group.Children.Add(scaleTransform);
            group.Children.Add(SphereRotationTransform);
            group.Children.Add(planeTranslationTransform);
            isSettingByCode = true;
            ModelTransform = group;
            isSettingByCode = false;
        }

        private void UpdateLine()
        {
            // Draws a segment from Point − LineLength·Vector to Point + LineLength·Vector, cast to
            // float for SharpDX, so its length grows with the vector's magnitude. If LineLength
            // were 100, point (1,0,0) with vector (0,1,0) would give ends (1,−100,0) and
            // (1,100,0).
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
    }
}
