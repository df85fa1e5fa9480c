/*
 * Shows a plane and a sphere from the tool's geometry in a 3D viewport and writes edits of their
 * transforms back into that geometry. The constructor builds a unit square mesh and a unit sphere
 * mesh once. UpdateSphere and UpdatePlane then turn the tool's values into transforms that place
 * and size those meshes. When ModelTransform is set from outside, its scale and plane are copied
 * into the tool, the transform is rebuilt from them and DataChanged fires; isSettingByCode keeps
 * UpdatePlane's own assignment off that path. SModelTransform has no such guard, so every
 * assignment, including UpdateSphere's, writes the center and radius back and fires DataChanged.
 */
using System;
using System.Windows.Media;
using SharpDX;
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dSphere3dToolResultViewModel : GeometryBaseViewModel
    {
        /// <summary>
        /// Geometry that both transform setters write into and both update methods read from.
        /// </summary>
        private Intersect3dPlane3dSphere3dTool Tool;
        /// <summary>
        /// True only while UpdatePlane assigns ModelTransform, so the setter skips its write-back.
        /// Without it the setter would call UpdatePlane, which would assign again without end.
        /// </summary>
        private bool isSettingByCode;

        // Sphere
        public HelixToolkit.SharpDX.Core.MeshGeometry3D SModel
        {
            get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        public System.Windows.Media.Media3D.Transform3D SModelTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                
                // The center comes from the matrix's translation part. With UpdateSphere's
                // scale-then-translate group, center (1, 2, 3) and radius 2 give offsets (1, 2,
                // 3), so the tool gets its own center back.
                this.Tool.Sphere.Center.X = value.Value.OffsetX;
                this.Tool.Sphere.Center.Y = value.Value.OffsetY;
                this.Tool.Sphere.Center.Z = value.Value.OffsetZ;

                SharpDX.Matrix _mat = HelixToolkit.Wpf.SharpDX.Media3DExtension.ToMatrix(value);
                SharpDX.Vector3 scale, trans;
                SharpDX.Quaternion rot;
                _mat.Decompose(out scale, out rot, out trans);
                
                // The sphere mesh has radius 1, so the X scale factor is the radius: a scale of
                // 2.5 gives radius 2.5. Y and Z scale are ignored, so a non-uniform scale keeps
                // only its X factor.
                this.Tool.Sphere.Radius = scale.X;

                // Fires on every assignment, including the one UpdateSphere makes.
                DataChanged?.Invoke();
            }
        }
        // Plane
        public HelixToolkit.SharpDX.Core.MeshGeometry3D Model
        {
            get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        public System.Windows.Media.Media3D.Transform3D ModelTransform
        {
            get => GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                if (isSettingByCode == false)
                {
                    // The square mesh is 1 by 1, so its X and Y scale factors are its width and
                    // height: scale (4, 2) gives a 4 by 2 preview.
                    var scale = BraviLio.Common.WPF.TransformUtility.ExtractScaleFromTransform(value);
                    var _scaleX = scale.Item1;
                    var _scaleY = scale.Item2;
                    this.Tool.PreviewSize.Width = _scaleX;
                    this.Tool.PreviewSize.Height = _scaleY;

                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    this.Tool.Plane.A = plane.A;
                    this.Tool.Plane.B = plane.B;
                    this.Tool.Plane.C = plane.C;
                    this.Tool.Plane.D = plane.D;

                    // Rebuilds the transform from the tool's values so the view shows what the
                    // tool now stores. This runs with the flag set, so it does not come back here.
                    UpdatePlane();
                    DataChanged?.Invoke();
                }
            }
        }

        public Intersect3dPlane3dSphere3dToolResultViewModel(Intersect3dPlane3dSphere3dTool tool)
        {
            this.Tool = tool;

            // Corners at ±0.5 in the z = 0 plane give a side-1 square centered on the origin, so
            // scaling and rotating work about its center; two triangles cover it.
            var meshBuilder = new MeshBuilder();
            Vector3 zero = new Vector3(-0.5f, -0.5f, 0f);
            Vector3 one = new Vector3(0.5f, -0.5f, 0f);
            Vector3 two = new Vector3(0.5f, 0.5f, 0f);
            Vector3 three = new Vector3(-0.5f, 0.5f, 0f);
            meshBuilder.AddTriangle(three, one, zero);
            meshBuilder.AddTriangle(two, one, three);
            Model = meshBuilder.ToMeshGeometry3D();
            
            //Create model data for viewport (sphere)
            MeshBuilder builder = new MeshBuilder();
            // Radius 1 at the origin, so UpdateSphere's scale equals the radius and its
            // translation equals the center.
            builder.AddSphere(new SharpDX.Vector3(0, 0, 0), 1, 32, 32);
            var model = builder.ToMeshGeometry3D();
            SModel = model;

            // UpdateSphere's assignment writes the same center and radius back into the tool and
            // fires DataChanged.
            UpdateSphere();
            UpdatePlane();
        }

        /// Controls Update
        public void Update()
        {
            UpdatePlane();
            UpdateSphere();
        }

        // Update Plane
        private void UpdatePlane()
        {
            // Scale Transform
            var scale = new System.Windows.Media.Media3D.ScaleTransform3D(Tool.PreviewSize.Width, Tool.PreviewSize.Height, 1);
            // Rotation Transform
            System.Windows.Media.Media3D.Transform3D rotateTransform = TransformUtility.MakeRotationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C);
            // Translate Transform
            System.Windows.Media.Media3D.Transform3D translateTransform = TransformUtility.MakeTranslationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C, Tool.Plane.D);

            // Children apply in order: the square is sized in its own plane, then rotated, then
            // moved, with the last two built from the plane coefficients. Scaling after rotating
            // would stretch along world axes instead of along the square's edges.
            System.Windows.Media.Media3D.Transform3DGroup group = new System.Windows.Media.Media3D.Transform3DGroup();
            group.Children.Add(scale);
            group.Children.Add(rotateTransform);
            group.Children.Add(translateTransform);
            
            isSettingByCode = true;
            ModelTransform = group;
            isSettingByCode = false;
        }

        // Update Sphere
        private void UpdateSphere()
        {
            
            System.Windows.Media.Media3D.Transform3DGroup group = new System.Windows.Media.Media3D.Transform3DGroup();
            System.Windows.Media.Media3D.TranslateTransform3D translateTransform = new System.Windows.Media.Media3D.TranslateTransform3D(Tool.Sphere.Center.X, Tool.Sphere.Center.Y, Tool.Sphere.Center.Z);
            System.Windows.Media.Media3D.ScaleTransform3D scaleTransform = new System.Windows.Media.Media3D.ScaleTransform3D(Tool.Sphere.Radius, Tool.Sphere.Radius, Tool.Sphere.Radius);

            // Scale before translate keeps the offset unscaled. Center (1, 0, 0) with radius 2
            // stays at (1, 0, 0); the reverse order would put it at (2, 0, 0).
            group.Children.Add(scaleTransform);
            group.Children.Add(translateTransform);

            SModelTransform = group;
        }
    }
}
