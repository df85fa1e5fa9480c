/*
 * Drives two preview rectangles, one per plane, from the tool's PlaneA and PlaneB and their
 * preview sizes. It also writes transforms set by the view back into those planes. Both rectangles
 * use the single Model mesh, each with its own transform. Each plane has its own flag:
 * UpdatePlaneA or UpdatePlaneB sets it before assigning, and the setter clears it afterwards, so a
 * transform built here skips the write-back.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dPlane3dToolResultViewModel : GeometryBaseViewModel
    {
        private Intersect3dPlane3dPlane3dTool Tool;

        public HelixToolkit.SharpDX.Core.MeshGeometry3D Model
        {
            get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// This is set to true just before a code-built assignment, and the setter itself clears it
        /// on every call.
        /// </summary>
        private bool updateTransformFromUpdatePlaneA = false;
        private bool updateTransformFromUpdatePlaneB = false;
        public System.Windows.Media.Media3D.Transform3D ModelATransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                if (updateTransformFromUpdatePlaneA == false)
                {
                    var r = TransformUtility.ExtractScaleFromTransform(value);
                    var w = r.X;
                    var h = r.Y;
                    this.Tool.PreviewSizeA.Width = w;
                    this.Tool.PreviewSizeA.Height = h;
                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    this.Tool.PlaneA.A = plane.A;
                    this.Tool.PlaneA.B = plane.B;
                    this.Tool.PlaneA.C = plane.C;
                    this.Tool.PlaneA.D = plane.D;
                    // This rebuilds both transforms. For example, a drag of plane A first writes
                    // PreviewSizeA and PlaneA in this branch. Update then assigns the A and B
                    // transforms under their flags, and each of those setters raises DataChanged.
                    // This setter then raises it once more, giving three events in all.
                    Update();
                }
                updateTransformFromUpdatePlaneA = false;
                // This is raised for code-built assignments as well as for changes from the view.
                DataChanged?.Invoke();
            }
        }

        public System.Windows.Media.Media3D.Transform3D ModelBTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                if (updateTransformFromUpdatePlaneB == false)
                {
                    var r = TransformUtility.ExtractScaleFromTransform(value);
                    var w = r.X;
                    var h = r.Y;
                    this.Tool.PreviewSizeB.Width = w;
                    this.Tool.PreviewSizeB.Height = h;
                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    this.Tool.PlaneB.A = plane.A;
                    this.Tool.PlaneB.B = plane.B;
                    this.Tool.PlaneB.C = plane.C;
                    this.Tool.PlaneB.D = plane.D;
                    // This follows the same path as plane A, so dragging plane B also rebuilds
                    // plane A's transform from its unchanged tool values.
                    Update();
                }
                updateTransformFromUpdatePlaneB = false;
                DataChanged?.Invoke();
            }
        }

        public Intersect3dPlane3dPlane3dToolResultViewModel(Intersect3dPlane3dPlane3dTool tool)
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

            // The mesh is a unit square centred on the origin in z = 0, scaled in x and y by each
            // plane's preview size.
            Model = meshBuilder.ToMeshGeometry3D();
            Update();
        }

        public void Update()
        {
            UpdatePlaneA();
            UpdatePlaneB();
        }
        private void UpdatePlaneA()
        {
            // The order is scale, then the rotation from the normal (A, B, C), then the
            // translation from the plane equation, which is the order Transform3DGroup applies
            // them. The rectangle is therefore sized while it is still flat.
            ScaleTransform3D scaleTransform = new(this.Tool.PreviewSizeA.Width, this.Tool.PreviewSizeA.Height, 1);
            //平面向量转旋转，变换矩阵
            Transform3D mRotation = TransformUtility.MakeRotationTransformFromPlane(this.Tool.PlaneA.A, this.Tool.PlaneA.B, this.Tool.PlaneA.C);
            //平面方程转平移，变换矩阵

            Transform3D mTranslation = TransformUtility.MakeTranslationTransformFromPlane(this.Tool.PlaneA.A, this.Tool.PlaneA.B, this.Tool.PlaneA.C, this.Tool.PlaneA.D);
            //将缩放，旋转，平移矩阵组合获得最终变换矩阵

            Transform3DGroup t = new Transform3DGroup();
            t.Children.Add(scaleTransform);
            t.Children.Add(mRotation);
            t.Children.Add(mTranslation);
            // The flag must be set before the assignment. The setter clears it, so no reset is
            // needed here.
            updateTransformFromUpdatePlaneA = true;
            ModelATransform = t;

        }

        private void UpdatePlaneB()
        {
            ScaleTransform3D scaleTransform = new(this.Tool.PreviewSizeB.Width, this.Tool.PreviewSizeB.Height, 1);
            //平面向量转旋转，变换矩阵
            Transform3D mRotation = TransformUtility.MakeRotationTransformFromPlane(this.Tool.PlaneB.A, this.Tool.PlaneB.B, this.Tool.PlaneB.C);
            //平面方程转平移，变换矩阵

            Transform3D mTranslation = TransformUtility.MakeTranslationTransformFromPlane(this.Tool.PlaneB.A, this.Tool.PlaneB.B, this.Tool.PlaneB.C, this.Tool.PlaneB.D);
            //将缩放，旋转，平移矩阵组合获得最终变换矩阵

            Transform3DGroup t = new Transform3DGroup();
            t.Children.Add(scaleTransform);
            t.Children.Add(mRotation);
            t.Children.Add(mTranslation);
            updateTransformFromUpdatePlaneB = true;
            ModelBTransform = t;

        }

    }
}
