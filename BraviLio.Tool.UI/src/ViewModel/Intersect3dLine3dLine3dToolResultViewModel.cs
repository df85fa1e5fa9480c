/*
 * Drives a 3D view of the two lines held by an Intersect3dLine3dLine3dTool, each line stored as a
 * point plus a direction vector. Each line has two handles whose positions travel as translate
 * transforms: a start handle at the line's point and an end handle at point + Offset × vector.
 * Setting either handle's transform rewrites that line's point or vector in the tool, rebuilds
 * both drawn segments and raises DataChanged. Update re-derives all handles and segments from the
 * tool's current lines.
 */
using HelixToolkit.SharpDX.Core;
using System;
using BraviLio.Core;
using BraviLio.Common.WPF;
using System.Windows.Media.Media3D;

using System.Windows.Media;

using SharpDX;

using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;
using Color = System.Windows.Media.Color;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dLine3dToolResultViewModel : GeometryBaseViewModel
    {
        private Intersect3dLine3dLine3dTool Tool;


        public LineGeometry3D Line1Model
        {
            // These getters throw instead of returning null, so each model must be set, which the
            // constructor does through Update, before the view reads it.
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set => SetProperty(value);
        }
        public LineGeometry3D Line2Model
        {
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set => SetProperty(value);
        }


        public MeshGeometry3D PointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("StartPointModel shoudn't be null");
            set => SetProperty(value);
        }

        public Transform3D StartPoint1Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Transform3D.Value is the affine matrix; its OffsetX/Y/Z are the translation,
                // that is, the handle's position.
                Tool.LineA.Point.X = value.Value.OffsetX;
                Tool.LineA.Point.Y = value.Value.OffsetY;
                Tool.LineA.Point.Z = value.Value.OffsetZ;

                // The vector is re-derived from the new point to the unchanged end handle, so the
                // end stays put. With Offset 10, a point at (0,0,0) and the end handle at (20,0,0)
                // give vector (2,0,0), which is not normalized.
                double x = (OffsetPoint1.X - Tool.LineA.Point.X) / Offset;
                double y = (OffsetPoint1.Y - Tool.LineA.Point.Y) / Offset;
                double z = (OffsetPoint1.Z - Tool.LineA.Point.Z) / Offset;
                Vec3d vec = new Vec3d(x, y, z);
                Tool.LineA.Vector = vec;

                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        public Transform3D StartPoint2Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Same as StartPoint1Transform, applied to LineB and OffsetPoint2.
                Tool.LineB.Point.X = value.Value.OffsetX;
                Tool.LineB.Point.Y = value.Value.OffsetY;
                Tool.LineB.Point.Z = value.Value.OffsetZ;

                double x = (OffsetPoint2.X - (Tool.LineB.Point.X)) / Offset;
                double y = (OffsetPoint2.Y - (Tool.LineB.Point.Y)) / Offset;
                double z = (OffsetPoint2.Z - (Tool.LineB.Point.Z)) / Offset;
                Vec3d vec = new Vec3d(x, y, z);
                Tool.LineB.Vector = vec;

                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        public Transform3D EndPoint1Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Moving the end handle keeps the line's point and sets the vector to (end −
                // point) / Offset, so SetOffsetPoint would reproduce this end position.
                OffsetPoint1.X = value.Value.OffsetX;
                OffsetPoint1.Y = value.Value.OffsetY;
                OffsetPoint1.Z = value.Value.OffsetZ;
                double x = (OffsetPoint1.X - Tool.LineA.Point.X) / Offset;
                double y = (OffsetPoint1.Y - Tool.LineA.Point.Y) / Offset;
                double z = (OffsetPoint1.Z - Tool.LineA.Point.Z) / Offset;
                Vec3d vec = new Vec3d(x, y, z);
                Tool.LineA.Vector = vec;

                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        public Transform3D EndPoint2Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // LineB counterpart of EndPoint1Transform.
                OffsetPoint2.X = value.Value.OffsetX;
                OffsetPoint2.Y = value.Value.OffsetY;
                OffsetPoint2.Z = value.Value.OffsetZ;
                double x = (OffsetPoint2.X - Tool.LineB.Point.X) / Offset;
                double y = (OffsetPoint2.Y - Tool.LineB.Point.Y) / Offset;
                double z = (OffsetPoint2.Z - Tool.LineB.Point.Z) / Offset;
                Vec3d vec = new Vec3d(x, y, z);
                Tool.LineB.Vector = vec;
                UpdateLine();
                DataChanged?.Invoke();
            }
        }
        public Color Line1Color
        {
            get => GetProperty<Color>();
            set => SetProperty(value);
        }

        public Color Line2Color
        {
            get => GetProperty<Color>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 偏移点
        /// </summary>
        private Point3d OffsetPoint1;
        private Point3d OffsetPoint2;

        //延长线偏移
        private int Offset = Utility.LineOffset;

        public Intersect3dLine3dLine3dToolResultViewModel(Intersect3dLine3dLine3dTool tool)
        {
            Tool = tool;
            OffsetPoint1 = SetOffsetPoint(Tool.LineA);
            OffsetPoint2 = SetOffsetPoint(Tool.LineB);
            Line1Color = Utility.PointColor;
            Line2Color = Utility.PointColor1;
            Title = Tool.Name;
            MeshBuilder mb = new MeshBuilder();
            // One sphere mesh at the origin, radius 0.5 with 32 by 32 segments; handle positions
            // are held separately in the four transforms.
            mb.AddSphere(new Vector3(0, 0, 0), 0.5, 32, 32);
            MeshGeometry3D sphere = mb.ToMeshGeometry3D();

            PointModel = sphere;


            Update();

        }

        /// <summary>
        /// 返回偏移点
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private Point3d SetOffsetPoint(Line3d line)
        {
            // End point = point + Offset × vector; for example, point (1,2,3), vector (0,0,1) and
            // Offset 10 give (1,2,13).
            return new Point3d(line.Point.X + Offset * line.Vector.X, line.Point.Y + Offset * line.Vector.Y, line.Point.Z + Offset * line.Vector.Z);
        }

        /// <summary>
        /// 返回Transform3D
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private TranslateTransform3D SetTranslate(Point3d p)
        {
            return new TranslateTransform3D(p.X, p.Y, p.Z);
        }

        public void Update()
        {
            // Offset points must be recomputed first: the start-transform setters rebuild each
            // vector from the stored end point, so a stale end point would overwrite the tool's
            // direction.
            OffsetPoint1 = SetOffsetPoint(Tool.LineA);
            OffsetPoint2 = SetOffsetPoint(Tool.LineB);
            // Each transform setter also rewrites the line from the handles; since the end points
            // were just derived from the same line, the vector comes back as it was, up to
            // rounding.
            StartPoint1Transform = SetTranslate(Tool.LineA.Point);
            EndPoint1Transform = SetTranslate(OffsetPoint1);
            StartPoint2Transform = SetTranslate(Tool.LineB.Point);
            EndPoint2Transform = SetTranslate(OffsetPoint2);
            UpdateLine();
        }

        /// <summary>
        /// 绘制直线
        /// </summary>
        private void UpdateLine()
        {
            // Rebuilds both segments from scratch and is called by every handle setter, not only
            // the one whose line changed.
            Line1Model = AddLine(Tool.LineA).ToLineGeometry3D();
            Line2Model = AddLine(Tool.LineB).ToLineGeometry3D();
        }

        /// <summary>
        /// 绘制直线
        /// </summary>
        private LineBuilder AddLine(Line3d line)
        {
            // The drawn segment runs LineLength vector lengths either side of the point, computed
            // in float. With LineLength 100, point (1,2,3) and vector (0,0,1), it spans (1,2,-97)
            // to (1,2,103).
            float lineLength = Utility.LineLength;
            float X1 = (float)line.Point.X - (lineLength * (float)line.Vector.X);
            float Y1 = (float)line.Point.Y - (lineLength * (float)line.Vector.Y);
            float Z1 = (float)line.Point.Z - (lineLength * (float)line.Vector.Z);

            float X2 = (float)line.Point.X + (lineLength * (float)line.Vector.X);
            float Y2 = (float)line.Point.Y + (lineLength * (float)line.Vector.Y);
            float Z2 = (float)line.Point.Z + (lineLength * (float)line.Vector.Z);

            LineBuilder lineBuilder = new LineBuilder();
            Vector3 v0 = new Vector3(X1, Y1, Z1);
            Vector3 v1 = new Vector3(X2, Y2, Z2);
            lineBuilder.AddLine(v0, v1);
            return lineBuilder;
        }
    }
}
