/*
 * Shows a line tool in 3D as a point handle, a second handle that sets the direction, and a long
 * line through the point. The second handle sits at OffsetPoint, which is Pt plus Offset times V.
 * Moving either handle stores its new position, recomputes V as (OffsetPoint - Pt) / Offset,
 * rebuilds the line and raises DataChanged. Update first recomputes OffsetPoint from the tool,
 * then places both handles through their setters, which write Pt and a recomputed V back into the
 * tool.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using SharpDX;
using BraviLio.Core;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dLineToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dLineTool Tool { get; }

        /// <summary>
        /// Position of the direction handle. It is held here rather than in the tool, because the
        /// tool stores only Pt and V.
        /// </summary>
        private Point3d OffsetPoint;

        public LineGeometry3D LineModel
        {
            get
            {
                return GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null"); ;
            }
            set
            {
                SetProperty<LineGeometry3D>(value);
            }
        }
        public MeshGeometry3D StartPointModel
        {
            get
            {
                return GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("StartPointModel shoudn't be null"); ;
            }
            set
            {
                SetProperty<MeshGeometry3D>(value);
            }
        }

        public Transform3D StartPointTransform
        {
            get
            {
                return GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null"); ;
            }
            set
            {
                SetProperty<Transform3D>(value);

                Tool.Pt.X = value.Value.OffsetX;
                Tool.Pt.Y = value.Value.OffsetY;
                Tool.Pt.Z = value.Value.OffsetZ;

                // The direction handle stays put, so moving the point handle turns and stretches
                // V. For example, with Offset 10, OffsetPoint (10,0,0) and the point moved to
                // (0,5,0), V becomes (1,-0.5,0).
                var vx = (OffsetPoint.X - Tool.Pt.X) / Offset;
                var vy = (OffsetPoint.Y - Tool.Pt.Y) / Offset;
                var vz = (OffsetPoint.Z - Tool.Pt.Z) / Offset;

                Vec3d vector = new Vec3d(vx, vy, vz);
                Tool.V = vector;

                UpdateLine();

                DataChanged?.Invoke();
            }
        }
        public MeshGeometry3D EndPointModel
        {
            get
            {
                return GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("EndPointModel shoudn't be null"); ;
            }
            set
            {
                SetProperty<MeshGeometry3D>(value);
            }
        }
        public Transform3D EndPointTransform
        {
            get
            {
                return GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null"); ;
            }
            set
            {
                SetProperty<Transform3D>(value);

                OffsetPoint.X = value.Value.OffsetX;
                OffsetPoint.Y = value.Value.OffsetY;
                OffsetPoint.Z = value.Value.OffsetZ;

                // V is not normalised: its length is the handle distance divided by Offset. With
                // Offset 10, dragging the handle from 10 to 20 units away doubles V's length from
                // 1 to 2.
                var vx = (OffsetPoint.X - Tool.Pt.X) / Offset;
                var vy = (OffsetPoint.Y - Tool.Pt.Y) / Offset;
                var vz = (OffsetPoint.Z - Tool.Pt.Z) / Offset;

                Vec3d vector = new Vec3d(vx, vy, vz);
                Tool.V = vector;

                UpdateLine();

                DataChanged?.Invoke();
            }
        }

        /// <summary>
        /// This is an instance field initializer, so it is already set when the constructor body
        /// runs, even though it is declared after the properties that use it.
        /// </summary>
        private int Offset = BraviLio.Common.WPF.Utility.LineOffset;

        public Create3dLineToolResultViewModel(Create3dLineTool tool)
        {
            Tool = tool;

            OffsetPoint = new Point3d(Tool.Pt.X + Offset * Tool.V.X, Tool.Pt.Y + Offset * Tool.V.Y, Tool.Pt.Z + Offset * Tool.V.Z);
            Title = Tool.Name;
            MeshBuilder meshBuilder = new MeshBuilder();
            meshBuilder.AddSphere(Vector3.Zero, 0.5);
            MeshGeometry3D meshGeometry3D = meshBuilder.ToMeshGeometry3D();
            StartPointModel = meshGeometry3D;
            EndPointModel = meshGeometry3D;

            Update();
        }

        public void SetEndPoint()
        {
            OffsetPoint = new Point3d(Tool.Pt.X + Offset * Tool.V.X, Tool.Pt.Y + Offset * Tool.V.Y, Tool.Pt.Z + Offset * Tool.V.Z);
        }

        public void Update()
        {
            // OffsetPoint must be recomputed first. The start setter below derives V from it, so a
            // stale OffsetPoint would overwrite a V changed elsewhere, such as through
            // Create3dLineToolViewModel.
            SetEndPoint();
            StartPointTransform = new TranslateTransform3D(Tool.Pt.X, Tool.Pt.Y, Tool.Pt.Z);
            EndPointTransform = new TranslateTransform3D(OffsetPoint.X, OffsetPoint.Y, OffsetPoint.Z);

            UpdateLine();
        }


        private void UpdateLine()
        {
            var length = BraviLio.Common.WPF.Utility.LineLength;

            var meshBuilder = new LineBuilder();

            // The line runs LineLength times V to each side of Pt, so its drawn length is 2 ×
            // LineLength × |V| and grows with an unnormalised V.
            var startX = (float)Tool.Pt.X - length * (float)Tool.V.X;
            var startY = (float)Tool.Pt.Y - length * (float)Tool.V.Y;
            var startZ = (float)Tool.Pt.Z - length * (float)Tool.V.Z;

            var endX = (float)Tool.Pt.X + length * (float)Tool.V.X;
            var endY = (float)Tool.Pt.Y + length * (float)Tool.V.Y;
            var endZ = (float)Tool.Pt.Z + length * (float)Tool.V.Z;
            var start = new Vector3(startX, startY, startZ);
            var end = new Vector3(endX, endY, endZ);

            meshBuilder.AddLine(start, end);

            LineModel = meshBuilder.ToLineGeometry3D();
        }
    }

}
