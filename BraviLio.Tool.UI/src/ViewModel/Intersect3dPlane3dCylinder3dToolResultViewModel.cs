/*
 * Keeps two 3D preview models, a plane rectangle and a cylinder, in step with the tool's plane and
 * cylinder parameters in both directions. Update turns the tool's values into a
 * scale-rotate-translate Transform3DGroup for each model. When the view assigns a new transform
 * instead, the setters pull the size, plane coefficients or pose out of it, write them into the
 * tool and raise DataChanged. The isSettingByCode flag tells the two directions apart, so a
 * transform built here is not written back into the tool.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using Quaternion = System.Windows.Media.Media3D.Quaternion;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dCylinder3dToolResultViewModel : GeometryBaseViewModel
    {
        private Intersect3dPlane3dCylinder3dTool Tool;

        public HelixToolkit.SharpDX.Core.MeshGeometry3D Model
        {
            // The getter throws instead of returning null, so the constructor sets Model before
            // anything reads it.
            get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// This is true only while UpdatePlane or UpdateCylinder assigns a transform. Both
        /// transform setters share it, and while it is set they store the value without writing it
        /// back into the tool.
        /// </summary>
        private bool isSettingByCode = false;
        public System.Windows.Media.Media3D.Transform3D ModelTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // The transform came from outside. Its X and Y scale become the preview
                // rectangle's width and height, and the plane coefficients are derived from the
                // transform itself.
                if (isSettingByCode == false)
                {
                    var r = TransformUtility.ExtractScaleFromTransform(value);
                    var w = r.X;
                    var h = r.Y;
                    this.Tool.PreviewSize.Width = w;
                    this.Tool.PreviewSize.Height = h;
                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    this.Tool.Plane.A = plane.A;
                    this.Tool.Plane.B = plane.B;
                    this.Tool.Plane.C = plane.C;
                    this.Tool.Plane.D = plane.D;
                    DataChanged?.Invoke();
                    // This rebuilds ModelTransform from the values just written. UpdatePlane sets
                    // isSettingByCode before it assigns, so this call does not loop back into this
                    // branch.
                    UpdatePlane();
                }
            }
        }

        public HelixToolkit.SharpDX.Core.MeshGeometry3D ModelCylinder
        {
            get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set
            {
                SetProperty(value);
            }
        }

        public System.Windows.Media.Media3D.Transform3D ModelCylinderTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                // The transform came from outside. Its matrix offset becomes the cylinder
                // position, its X scale the radius, its Z scale the height and its rotation the
                // Euler angles. The Y scale is not read, and unlike the plane setter this branch
                // does not rebuild the transform afterwards.
                if (isSettingByCode == false)
                {
                    this.Tool.Cylinder.Pose.Translation.X = value.Value.OffsetX;
                    this.Tool.Cylinder.Pose.Translation.Y = value.Value.OffsetY;
                    this.Tool.Cylinder.Pose.Translation.Z = value.Value.OffsetZ;

                    var s = TransformUtility.ExtractScaleFromTransform(value);
                    this.Tool.Cylinder.Radius = s.X;
                    this.Tool.Cylinder.Height = s.Z;

                    var e = TransformUtility.ExtractEulerFromTransfrom(value);
                    this.Tool.Cylinder.Pose.Euler.X = e.X;
                    this.Tool.Cylinder.Pose.Euler.Y = e.Y;
                    this.Tool.Cylinder.Pose.Euler.Z = e.Z;
                    DataChanged?.Invoke();
                }
            }
        }

        public Intersect3dPlane3dCylinder3dToolResultViewModel(Intersect3dPlane3dCylinder3dTool tool)
        {
            this.Tool = tool;
            var meshBuilder = new MeshBuilder();

            // 定义矩形的四个顶点
            var p0 = new SharpDX.Vector3(-0.5f, -0.5f, 0f);
            var p1 = new SharpDX.Vector3(0.5f, -0.5f, 0f);
            var p2 = new SharpDX.Vector3(0.5f, 0.5f, 0f);
            var p3 = new SharpDX.Vector3(-0.5f, 0.5f, 0f);

            // 创建两个三角形并添加它们到 MeshBuilder
            meshBuilder.AddTriangle(p3, p1, p0);
            meshBuilder.AddTriangle(p2, p1, p3);

            // The mesh is a unit square in the z = 0 plane, centred on the origin. The scale in
            // UpdatePlane therefore sets its size directly: a preview size of 2 by 3 gives a 2 by
            // 3 rectangle.
            Model = meshBuilder.ToMeshGeometry3D();




            var meshBuilderCylinder = new MeshBuilder();

            // The cylinder runs along Z from -0.5 to 0.5, so its height is 1 and a Z scale of
            // Height gives exactly that height. It has 100 divisions around and both ends are
            // capped.
            meshBuilderCylinder.AddCylinder(new SharpDX.Vector3(0, 0, -0.5f), new SharpDX.Vector3(0, 0, 0.5f), 1, 100, true, true);
            var cylinderMesh = meshBuilderCylinder.ToMeshGeometry3D();
            ModelCylinder = cylinderMesh;
            Update();

        }


        public void Update()
        {
            UpdatePlane();
            UpdateCylinder();
        }
        private void UpdatePlane()
        {
            // Transform3DGroup applies its children in order. Scaling first sizes the rectangle
            // while it is still flat in z = 0. The rotation from the normal (A, B, C) then tilts
            // it, and the translation from the full plane equation places it.
            ScaleTransform3D scaleTransform = new(this.Tool.PreviewSize.Width, this.Tool.PreviewSize.Height, 1);
            //平面向量转旋转，变换矩阵
            Transform3D mRotation = TransformUtility.MakeRotationTransformFromPlane(this.Tool.Plane.A, this.Tool.Plane.B, this.Tool.Plane.C);
            //平面方程转平移，变换矩阵

            Transform3D mTranslation = TransformUtility.MakeTranslationTransformFromPlane(this.Tool.Plane.A, this.Tool.Plane.B, this.Tool.Plane.C, this.Tool.Plane.D);
            //将缩放，旋转，平移矩阵组合获得最终变换矩阵

            Transform3DGroup t = new Transform3DGroup();
            t.Children.Add(scaleTransform);
            t.Children.Add(mRotation);
            t.Children.Add(mTranslation);
            isSettingByCode = true;
            ModelTransform = t;
            isSettingByCode = false;
        }

        private void UpdateCylinder()
        {
            var s = new Transform3DGroup();

            // Radius scales X and Y alike and Height scales Z. This happens before the Euler
            // rotation and the move to the pose translation.
            var ss = new ScaleTransform3D(
                this.Tool.Cylinder.Radius,
                this.Tool.Cylinder.Radius,
                this.Tool.Cylinder.Height);

            var mm = TransformUtility.MakeRotationTransformFromEuler(
                this.Tool.Cylinder.Pose.Euler.X,
                this.Tool.Cylinder.Pose.Euler.Y,
                this.Tool.Cylinder.Pose.Euler.Z);

            var skk = new TranslateTransform3D(
                this.Tool.Cylinder.Pose.Translation.X,
                this.Tool.Cylinder.Pose.Translation.Y,
                this.Tool.Cylinder.Pose.Translation.Z);

            s.Children.Add(ss);
            s.Children.Add(mm);
            s.Children.Add(skk);

            isSettingByCode = true;
            ModelCylinderTransform = s;
            isSettingByCode = false;
        }


    }
}
