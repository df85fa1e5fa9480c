/*
 * Keeps a 3D preview of two lines, LineA and LineB, in step with the tool. Each line has a start
 * handle at its point and an end handle Offset direction-lengths along it, and the single sphere
 * mesh PointModel serves as the handle shape. Moving a handle recomputes that line's direction
 * from its two handle positions, rebuilds both line models and raises DataChanged. Update derives
 * both end points before assigning any transform. The two lines take separate colors from Utility.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using HelixToolkit.SharpDX.Core;
    using SharpDX;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using BraviLio.Common;
    using BraviLio.Common.WPF;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

    public class Angle3dLine3dLine3dToolResultViewModel : GeometryBaseViewModel
    {
        private Angle3dLine3dLine3dTool Tool;
        /// <summary>
        /// End handles of LineA and LineB; each line's direction is (OffsetPoint - Point) / Offset.
        /// </summary>
        private Point3d OffsetPoint1;
        private Point3d OffsetPoint2;

        /// <summary>
        /// Distance factor: an end handle sits at Point + Offset * Vector.
        /// </summary>
        private int Offset = Utility.LineOffset;
        public LineGeometry3D Line1Model
        {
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
                this.Tool.LineA.Point.X = value.Value.OffsetX;
                this.Tool.LineA.Point.Y = value.Value.OffsetY;
                this.Tool.LineA.Point.Z = value.Value.OffsetZ;

                // Keep LineA's end handle fixed while its start moves; with Offset 10, start
                // (2,0,0) and end (12,0,0) give vector (1,0,0).
                var x = (OffsetPoint1.X - this.Tool.LineA.Point.X) / Offset;
                var y = (OffsetPoint1.Y - this.Tool.LineA.Point.Y) / Offset;
                var z = (OffsetPoint1.Z - this.Tool.LineA.Point.Z) / Offset;

                var vec = new Vec3d(x, y, z);
                this.Tool.LineA.Vector = vec;

                // Rebuilds both lines, not only LineA.
                UpdateLine();
                this.DataChanged?.Invoke();
            }
        }

        public Transform3D StartPoint2Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                this.Tool.LineB.Point.X = value.Value.OffsetX;
                this.Tool.LineB.Point.Y = value.Value.OffsetY;
                this.Tool.LineB.Point.Z = value.Value.OffsetZ;

                // Same rule for LineB, using OffsetPoint2.
                var x = (OffsetPoint2.X - this.Tool.LineB.Point.X) / Offset;
                var y = (OffsetPoint2.Y - this.Tool.LineB.Point.Y) / Offset;
                var z = (OffsetPoint2.Z - this.Tool.LineB.Point.Z) / Offset;

                var vec = new Vec3d(x, y, z);
                this.Tool.LineB.Vector = vec;

                UpdateLine();
                this.DataChanged?.Invoke();
            }
        }

        public Transform3D EndPoint1Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                OffsetPoint1.X = value.Value.OffsetX;
                OffsetPoint1.Y = value.Value.OffsetY;
                OffsetPoint1.Z = value.Value.OffsetZ;

                // The end handle is stored first, then LineA's vector is derived from it and the
                // unchanged start.
                var x = (OffsetPoint1.X - this.Tool.LineA.Point.X) / Offset;
                var y = (OffsetPoint1.Y - this.Tool.LineA.Point.Y) / Offset;
                var z = (OffsetPoint1.Z - this.Tool.LineA.Point.Z) / Offset;

                var vec = new Vec3d(x, y, z);
                this.Tool.LineA.Vector = vec;

                UpdateLine();
                this.DataChanged?.Invoke();
            }
        }
        
        public Transform3D EndPoint2Transform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                OffsetPoint2.X = value.Value.OffsetX;
                OffsetPoint2.Y = value.Value.OffsetY;
                OffsetPoint2.Z = value.Value.OffsetZ;

                // LineB's vector is derived from the moved end handle and its unchanged start.
                var x = (OffsetPoint2.X - this.Tool.LineB.Point.X) / Offset;
                var y = (OffsetPoint2.Y - this.Tool.LineB.Point.Y) / Offset;
                var z = (OffsetPoint2.Z - this.Tool.LineB.Point.Z) / Offset;

                var vec = new Vec3d(x, y, z);
                this.Tool.LineB.Vector = vec;

                UpdateLine();
                this.DataChanged?.Invoke();
            }
        }

        /// <summary>
        /// Plain stored colors with no effect on the tool model.
        /// </summary>
        public System.Windows.Media.Color Line1Color
        {
            get => GetProperty<System.Windows.Media.Color>();
            set => SetProperty(value);
        }
        
        public System.Windows.Media.Color Line2Color
        {
            get => GetProperty<System.Windows.Media.Color>();
            set => SetProperty(value);
        }
        #region Constructor

        public Angle3dLine3dLine3dToolResultViewModel(Angle3dLine3dLine3dTool tool)
        {
            this.Tool = tool;
            // The end handles must exist before Update runs, because each start-handle setter
            // divides their distance from the start by Offset.
            OffsetPoint1 = SetOffsetPoint(this.Tool.LineA);
            OffsetPoint2 = SetOffsetPoint(this.Tool.LineB);

            Line1Color = Utility.PointColor;
            Line2Color = Utility.PointColor1;

            Title = this.Tool.Name;

            var point = new MeshBuilder();
            var start = new SharpDX.Vector3(0, 0, 0);
            // Sphere of radius 0.5 at the origin, so a translate transform alone positions each
            // handle.
            point.AddSphere(start, 0.5, 32, 32);
            var sphereMesh = point.ToMeshGeometry3D(); 

            PointModel = sphereMesh;

            Update();
        }

        /// <summary>
        /// Returns Point + Offset * Vector and changes no state; with point (0,0,0), vector (0,0,2)
        /// and Offset 10 it gives (0,0,20).
        /// </summary>
        private Point3d SetOffsetPoint(Line3d line)
        {
            return new Point3d(line.Point.X + Offset * line.Vector.X, line.Point.Y + Offset * line.Vector.Y, line.Point.Z + Offset * line.Vector.Z);
        }
        
        /// <summary>
        /// Builds a pure translation to p; the handle setters read positions back from OffsetX,
        /// OffsetY and OffsetZ.
        /// </summary>
        private TranslateTransform3D SetTranslate(Point3d p)
        {
            return new TranslateTransform3D { OffsetX = p.X, OffsetY = p.Y, OffsetZ = p.Z };
        }
        #endregion

        /// <summary>
        /// Both end points are recomputed before any transform is set, so each handle setter
        /// rederives the vector the line already has. Each of the four assignments rebuilds both
        /// lines and raises DataChanged, so one call raises four events.
        /// </summary>
        public void Update()
        {
            OffsetPoint1 = SetOffsetPoint(this.Tool.LineA);
            OffsetPoint2 = SetOffsetPoint(this.Tool.LineB);

            StartPoint1Transform = SetTranslate(this.Tool.LineA.Point);
            EndPoint1Transform = SetTranslate(OffsetPoint1);
            
            StartPoint2Transform = SetTranslate(this.Tool.LineB.Point);
            EndPoint2Transform = SetTranslate(OffsetPoint2);

            UpdateLine();
        }

        private void UpdateLine()
        {
            // Both lines are rebuilt on every call, whichever handle moved.
            Line1Model = AddLine(this.Tool.LineA).ToLineGeometry3D();
            Line2Model = AddLine(this.Tool.LineB).ToLineGeometry3D();
        }

        private LineBuilder AddLine(BraviLio.Core.Line3d line)
        {
            // The segment runs from Point - half * Vector to Point + half * Vector in float
            // precision. With point (1,1,0), vector (0,1,0) and half 50 it spans (1,-49,0) to
            // (1,51,0). A longer vector draws a longer segment.
            var half = Utility.LineLength;
            var xa = (float)line.Point.X - half * (float)line.Vector.X;
            var ya = (float)line.Point.Y - half * (float)line.Vector.Y;
            var za = (float)line.Point.Z - half * (float)line.Vector.Z;

            var xb = (float)line.Point.X + half * (float)line.Vector.X;
            var yb = (float)line.Point.Y + half * (float)line.Vector.Y;
            var zb = (float)line.Point.Z + half * (float)line.Vector.Z;

            var line3d = new LineBuilder();
            var start = new SharpDX.Vector3(xa, ya, za);
            var end = new SharpDX.Vector3(xb, yb, zb);
            line3d.AddLine(start, end);

            // Returned unconverted; UpdateLine turns it into the line geometry.
            return line3d;

        }
    }
}
