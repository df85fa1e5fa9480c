/*
 * Shows a distance tool's point and line segment in the 3D view and writes moved positions back
 * into the tool. Each position is held as a translation wrapped in a Transform3DGroup. The start
 * and end setters copy that translation into the segment and rebuild the line geometry, and the
 * point setter copies it into the tool's point. Every setter raises DataChanged, and Update pulls
 * all three positions from the tool and redraws the segment.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using SharpDX;
using System.Windows.Controls;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dLineSegment3dToolResultViewModel : GeometryBaseViewModel
    {
        Distance3dPoint3dLineSegment3dTool Tool;

        /// <summary>
        /// Radius-1 sphere mesh, built once in the constructor.
        /// </summary>
        public MeshGeometry3D PointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }
        public Transform3D StartTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // value.Value is the group's combined matrix, so OffsetX, OffsetY and OffsetZ are
                // its translation; only that part is kept.
                Tool.LineSegment.StartPoint.X = value.Value.OffsetX;
                Tool.LineSegment.StartPoint.Y = value.Value.OffsetY;
                Tool.LineSegment.StartPoint.Z = value.Value.OffsetZ;

                // The line is rebuilt right away from both endpoints, so the segment follows a
                // drag of either end.
                UpdateLineSegment();
                DataChanged?.Invoke();
            }
        }
        public Transform3D EndTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                Tool.LineSegment.EndPoint.X = value.Value.OffsetX;
                Tool.LineSegment.EndPoint.Y = value.Value.OffsetY;
                Tool.LineSegment.EndPoint.Z = value.Value.OffsetZ;

                UpdateLineSegment();
                DataChanged?.Invoke();
            }
        }

        public LineGeometry3D LineModel
        {
            // Unlike the other getters, this one returns null rather than throwing when unset; the
            // constructor sets it through Update.
            get => GetProperty<LineGeometry3D>();
            set => SetProperty(value);
        }

        public Transform3D PointTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                Tool.Point.X = value.Value.OffsetX;
                Tool.Point.Y = value.Value.OffsetY;
                Tool.Point.Z = value.Value.OffsetZ;

                DataChanged?.Invoke();
            }
        }


        public Distance3dPoint3dLineSegment3dToolResultViewModel(Distance3dPoint3dLineSegment3dTool tool)
        {
            this.Tool = tool;

            Title = Tool.Name;

            var meshBuilder = new MeshBuilder();
            meshBuilder.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var model = meshBuilder.ToMeshGeometry3D();
            this.PointModel = model;

            Update();
        }
        public void Update()
        {
            // When StartTransform is set, the line is rebuilt while EndPoint still holds the
            // tool's own value, so the intermediate line is already correct. In all, Update builds
            // the segment three times and raises DataChanged three times.
            StartTransform = UpdatePoint(Tool.LineSegment.StartPoint.X, Tool.LineSegment.StartPoint.Y, Tool.LineSegment.StartPoint.Z);
            EndTransform = UpdatePoint(Tool.LineSegment.EndPoint.X, Tool.LineSegment.EndPoint.Y, Tool.LineSegment.EndPoint.Z);



            PointTransform = UpdatePoint(Tool.Point.X, Tool.Point.Y, Tool.Point.Z);

            UpdateLineSegment();
        }
        /// <summary>
        /// Wraps a single translation in a group, so the setters' value.Value still yields that
        /// translation as its offsets.
        /// </summary>
        Transform3DGroup UpdatePoint(double x , double y, double z)
        {
            var group = new Transform3DGroup();
            TranslateTransform3D transform = new TranslateTransform3D(x, y, z);
            group.Children.Add(transform);
            return group;
        }
        void UpdateLineSegment()
        {
            var modelBuilder = new LineBuilder();
            // Coordinates are narrowed to float for the SharpDX vectors.
            Vector3 start = new Vector3((float)Tool.LineSegment.StartPoint.X, (float)Tool.LineSegment.StartPoint.Y, (float)Tool.LineSegment.StartPoint.Z);
            Vector3 end = new Vector3((float)Tool.LineSegment.EndPoint.X, (float)Tool.LineSegment.EndPoint.Y, (float)Tool.LineSegment.EndPoint.Z);
            modelBuilder.AddLine(start, end);
            this.LineModel = modelBuilder.ToLineGeometry3D(false);
        }
    }
}
