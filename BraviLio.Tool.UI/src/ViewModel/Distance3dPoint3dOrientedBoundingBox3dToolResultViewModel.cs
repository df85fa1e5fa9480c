/*
 * Shows a distance tool's oriented box and point in the 3D view and writes user edits back into
 * the tool. A unit cube is scaled to the box size, rotated by the pose's Euler angles and moved to
 * its translation, and a radius-1 sphere marks the point. When the view sets ModelTransform, the
 * matrix is split back into translation, Euler angles and scale, which are stored in the tool.
 * Update works the other way, and the isSettingByCode flag keeps its own assignment from being
 * split again.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using SharpDX;
using System.Windows;
using System.Windows.Controls;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dOrientedBoundingBox3dToolResultViewModel : GeometryBaseViewModel
    {
        Distance3dPoint3dOrientedBoundingBox3dTool Tool;
        public MeshGeometry3D PointModel
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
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

        public MeshGeometry3D Model
        {
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }
        /// <summary>
        /// True only while Update assigns ModelTransform; the setter then stores the transform but
        /// leaves the tool alone and raises no DataChanged.
        /// </summary>
        bool isSettingByCode = false;


        public Transform3D ModelTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                if (isSettingByCode)
                    return;
                // Translation, Euler angles and scale all come from the same combined transform,
                // written by the view.
                Tool.OrientedBoundingBox.Pose.Translation.X = value.Value.OffsetX;
                Tool.OrientedBoundingBox.Pose.Translation.Y = value.Value.OffsetY;
                Tool.OrientedBoundingBox.Pose.Translation.Z = value.Value.OffsetZ;

                var eulerData = TransformUtility.ExtractEulerFromTransfrom(value);
                var ax = eulerData.Item1;
                var ay = eulerData.Item2;
                var az = eulerData.Item3;
                Tool.OrientedBoundingBox.Pose.Euler.X = ax;
                Tool.OrientedBoundingBox.Pose.Euler.Y = ay;
                Tool.OrientedBoundingBox.Pose.Euler.Z = az;

                // Because the mesh is a 1×1×1 cube, the extracted scale factors are the box's
                // width, height and depth.
                var extractScaleData = TransformUtility.ExtractScaleFromTransform(value);
                var w = extractScaleData.Item1;
                var h = extractScaleData.Item2;
                var d = extractScaleData.Item3;

                Tool.OrientedBoundingBox.Size.Width = w;
                Tool.OrientedBoundingBox.Size.Height = h;
                Tool.OrientedBoundingBox.Size.Depth = d;
                DataChanged?.Invoke();
            }
        }
        public Distance3dPoint3dOrientedBoundingBox3dToolResultViewModel(Distance3dPoint3dOrientedBoundingBox3dTool tool)
        {
            this.Tool = tool;
            Title = tool.Name;
            var boxBuilder = new MeshBuilder();
            boxBuilder.AddBox(Vector3.Zero , 1, 1, 1);
            Model = boxBuilder.ToMeshGeometry3D();

            var meshBuilder = new MeshBuilder();
            meshBuilder.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var model = meshBuilder.ToMeshGeometry3D();
            this.PointModel = model;
            Update();
        }
        public void Update()
        {
            var t = new TranslateTransform3D(Tool.OrientedBoundingBox.Pose.Translation.X, Tool.OrientedBoundingBox.Pose.Translation.Y, Tool.OrientedBoundingBox.Pose.Translation.Z);
            var r = TransformUtility.MakeRotationTransformFromEuler(Tool.OrientedBoundingBox.Pose.Euler.X, Tool.OrientedBoundingBox.Pose.Euler.Y, Tool.OrientedBoundingBox.Pose.Euler.Z);
            var s = new ScaleTransform3D(Tool.OrientedBoundingBox.Size.Width, Tool.OrientedBoundingBox.Size.Height, Tool.OrientedBoundingBox.Size.Depth);

            Transform3DGroup group;
            group = new Transform3DGroup();
            // Children apply in order: scale the unit cube to size, rotate it about its centre,
            // then move it. Size (2,3,4) yields a 2×3×4 box turned by the pose and centred at the
            // translation.
            group.Children.Add(s);
            group.Children.Add(r);
            group.Children.Add(t);


            // Without the flag, the round trip through Euler and scale extraction would rewrite
            // the tool's pose with recomputed values and raise DataChanged.
            isSettingByCode = true;
            ModelTransform = group;
            isSettingByCode = false;



            var pt = new TranslateTransform3D(Tool.Point.X, Tool.Point.Y, Tool.Point.Z);

            // PointTransform has no such guard, so Update still writes the point back and raises
            // DataChanged once.
            PointTransform = pt;

        }


    }
}
