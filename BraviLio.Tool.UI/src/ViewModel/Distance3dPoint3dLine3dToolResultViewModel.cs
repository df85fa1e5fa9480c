/*
 * Shows a point and an infinite line from a distance tool as editable 3D geometry, and writes
 * dragged positions back into the tool. A radius-1 sphere marks the tool's point. Two radius-0.5
 * spheres mark the line's anchor and a handle placed Offset times the direction vector past the
 * anchor, and a line geometry draws the line itself. Dragging the anchor or the handle recomputes
 * the direction vector from the two, rebuilds the line and raises DataChanged. Update works the
 * other way and pulls every position from the tool. The handle position lives only in this class,
 * never in the tool.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using SharpDX;
using System.Windows;
using System.Windows.Controls;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class Distance3dPoint3dLine3dToolResultViewModel : GeometryBaseViewModel
    {
        /// <summary>
        /// The tool is edited in place; every transform setter writes into it.
        /// </summary>
        Distance3dPoint3dLine3dTool Tool;
        /// <summary>
        /// Handle position, kept in step with the tool by SetEndPoint and by the EndPointTransform
        /// setter.
        /// </summary>
        Point3d OffsetPoint;
        /// <summary>
        /// Scale between the handle distance and the direction vector: the handle sits Offset
        /// vector lengths from the anchor.
        /// </summary>
        int Offset = Utility.LineOffset;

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
                // Only the translation part of the matrix is read, so any rotation or scale in the
                // transform is ignored.
                Tool.Point.X = value.Value.OffsetX;
                Tool.Point.Y = value.Value.OffsetY;
                Tool.Point.Z = value.Value.OffsetZ;

                DataChanged?.Invoke();
            }
        }

        public LineGeometry3D LineModel
        {
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set => SetProperty(value);
        }

        public MeshGeometry3D StartPointModel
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
                // The anchor is written before the vector is derived, so the vector is measured
                // from the new anchor to the unchanged handle.
                Tool.Line.Point.X = value.Value.OffsetX;
                Tool.Line.Point.Y = value.Value.OffsetY;
                Tool.Line.Point.Z = value.Value.OffsetZ;

                // 방향 벡터는 시작점과 끝점을 지나는 벡터이기 때문에 시작점을 움직일때 방향벡터가 점의 변화에 따라서 수정되어야한다.
                var OffsetX = (this.OffsetPoint.X - Tool.Line.Point.X)/Offset;
                var OffsetY = (this.OffsetPoint.Y - Tool.Line.Point.Y)/Offset;
                var OffsetZ = (this.OffsetPoint.Z - Tool.Line.Point.Z)/Offset;
                // Dividing by Offset undoes the scaling used to place the handle: anchor (0,0,0),
                // handle (10,0,0) and Offset 10 give vector (1,0,0). The vector is not normalized,
                // so its length follows the handle distance.
                var vector = new Vec3d(OffsetX, OffsetY, OffsetZ);
                Tool.Line.Vector = vector;

                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        public MeshGeometry3D EndPointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("EndPointModel shoudn't be null");
            set => SetProperty(value);
        }
        public Transform3D EndPointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // Only the handle moves here; the tool's anchor stays, and the vector is rebuilt
                // from it.
                this.OffsetPoint.X = value.Value.OffsetX;
                this.OffsetPoint.Y = value.Value.OffsetY;
                this.OffsetPoint.Z = value.Value.OffsetZ;

                // 방향 벡터는 시작점과 끝점을 지나는 벡터이기 때문에 끝점을 움직일때 방향벡터가 점의 변화에 따라서 수정되어야한다.
                var OffsetX = (this.OffsetPoint.X - Tool.Line.Point.X) /Offset;
                var OffsetY = (this.OffsetPoint.Y - Tool.Line.Point.Y) /Offset;
                var OffsetZ = (this.OffsetPoint.Z - Tool.Line.Point.Z) /Offset;
                var vector = new Vec3d(OffsetX, OffsetY, OffsetZ);
                Tool.Line.Vector = vector;

                UpdateLine();
                DataChanged?.Invoke();
            }
        }

        public Distance3dPoint3dLine3dToolResultViewModel(Distance3dPoint3dLine3dTool tool)
        {
            this.Tool = tool;


            // The handle starts one Offset along the tool's current vector, the same placement
            // SetEndPoint computes.
            this.OffsetPoint = new Point3d(Tool.Line.Point.X + Offset * Tool.Line.Vector.X,
                                           Tool.Line.Point.Y + Offset * Tool.Line.Vector.Y,
                                           Tool.Line.Point.Z + Offset * Tool.Line.Vector.Z);

            Title = Tool.Name;

            var startPointMeshBuilder = new MeshBuilder();
            startPointMeshBuilder.AddSphere(Vector3.Zero, 0.5, 32, 32);
            var startPointModel = startPointMeshBuilder.ToMeshGeometry3D();

            // Anchor and handle share one mesh instance; only their transforms differ.
            StartPointModel = startPointModel;
            EndPointModel = startPointModel;

            var meshBuilder = new MeshBuilder();
            meshBuilder.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var model = meshBuilder.ToMeshGeometry3D();
            this.Model = model;

            Update();
        }
        void SetEndPoint()
        {
            this.OffsetPoint = new Point3d(Tool.Line.Point.X + Offset * Tool.Line.Vector.X,
                                           Tool.Line.Point.Y + Offset * Tool.Line.Vector.Y,
                                           Tool.Line.Point.Z + Offset * Tool.Line.Vector.Z);
        }
        public void Update()
        {
            // SetEndPoint must run first because the StartPointTransform setter rederives the
            // vector from OffsetPoint, and a stale handle would overwrite the tool's vector. With
            // a fresh handle P + Offset·V, the setter gets back (P + Offset·V − P)/Offset = V, up
            // to rounding.
            SetEndPoint();


            StartPointTransform = new TranslateTransform3D(Tool.Line.Point.X,
                                                           Tool.Line.Point.Y,
                                                           Tool.Line.Point.Z);

            EndPointTransform = new TranslateTransform3D(OffsetPoint.X,
                                                           OffsetPoint.Y,
                                                           OffsetPoint.Z);

            UpdateLine();
            // Set last; its setter writes the same point back into the tool and raises DataChanged
            // once more, so one Update raises it three times.
            ModelTransform = new TranslateTransform3D(Tool.Point.X, Tool.Point.Y, Tool.Point.Z);
        }

        void UpdateLine()
        {
            // The line spans P − L·V to P + L·V with L = Utility.LineLength. Since V is not
            // normalized, the drawn length is 2·L·|V|: for example, L 100 and V (1,0,0) at the
            // origin give (−100,0,0) to (100,0,0).
            float length = Utility.LineLength;

            // Coordinates are narrowed to float for the SharpDX vectors.
            float startx = (float)(Tool.Line.Point.X) - (length * (float)Tool.Line.Vector.X);
            float starty = (float)(Tool.Line.Point.Y) - (length * (float)Tool.Line.Vector.Y);
            float startz = (float)(Tool.Line.Point.Z) - (length * (float)Tool.Line.Vector.Z);

            float endx = (float)(Tool.Line.Point.X) + (length * (float)Tool.Line.Vector.X);
            float endy = (float)(Tool.Line.Point.Y) + (length * (float)Tool.Line.Vector.Y);
            float endz = (float)(Tool.Line.Point.Z) + (length * (float)Tool.Line.Vector.Z);


            var lineModel = new LineBuilder();

            Vector3 st = new Vector3(startx, starty, startz);
            Vector3 end = new Vector3(endx, endy, endz);

            lineModel.AddLine(st, end);
            // A new geometry replaces the bound LineModel on each call instead of changing the old
            // one.
            this.LineModel = lineModel.ToLineGeometry3D(false);
        }
    }
}
