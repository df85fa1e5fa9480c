/*
 * Shows the input point cloud of an Extract3dPlaneTool with a square mesh placed on the fitted
 * plane. The mesh is a fixed unit square. UpdatePlane builds its transform from PreviewSize and
 * the plane's four values. ModelTransform works both ways: when code sets it, it is only stored.
 * When the view sets it, for example after the user resizes the square, its X and Y scale go into
 * PreviewSize and the transform is rebuilt from the plane.
 */
using System;
using System.Windows;
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Extract3dPlaneToolResultViewModel : PointCloudBaseViewModel
    {
        private Extract3dPlaneTool Tool;
        /// <summary>
        /// Set only while UpdatePlane assigns ModelTransform. The setter then skips its write-back,
        /// which would otherwise call Update and loop back into UpdatePlane again.
        /// </summary>
        private bool isSettingByCode= false;
        public PointGeometry3D Points { get; }

        public Color PointCloudColor
        {

            get => GetProperty<Color>();
            set
            {
                SetProperty(value);
                if (CustomPointMaterial != null)
                {
                    CustomPointMaterial.Color = value;
                }
            }
        }

        public CustomPointMaterial CustomPointMaterial { get; }

        public MeshGeometry3D Model
        {
            // Never returns null, and throws instead. The constructor builds the mesh before
            // Update, so this holds from construction on.
            get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        public Transform3D ModelTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);
                if (!isSettingByCode)
                {
                    // Only the X and Y scales are kept. A rotation or move made through the view
                    // is dropped, because Update rebuilds the rotation and translation from the
                    // plane.
                    var scales = TransformUtility.ExtractScaleFromTransform(value);
                    double scaleX = scales.Item1;
                    double scaleY = scales.Item2;

                    Tool.PreviewSize.Width = scaleX;
                    Tool.PreviewSize.Height = scaleY;
                    // Calling Update rebuilds the transform, so the view gets one made from the
                    // plane, not the raw value it set. This assignment does not recurse because
                    // UpdatePlane sets isSettingByCode.
                    this.Update();
                }
               
            }
        }

        public Extract3dPlaneToolResultViewModel(Extract3dPlaneTool tool)
        {
            Tool = tool;

            Title = Tool.Name;
            PointCloudColor = Utility.PointColor;

            Points = new PointGeometry3D();

            // A 1 by 1 square centred at the origin in the z = 0 plane, made of two triangles.
            // Scaling it by PreviewSize gives its size on the plane: Width 4 and Height 2 give a 4
            // by 2 rectangle.
            MeshBuilder meshBuilder = new MeshBuilder();
            var vector1 = new SharpDX.Vector3(-0.5f, -0.5f, 0);
            var vector2 = new SharpDX.Vector3(0.5f, -0.5f, 0);
            var vector3 = new SharpDX.Vector3(0.5f, 0.5f, 0);
            var vector4 = new SharpDX.Vector3(-0.5f, 0.5f, 0);
            meshBuilder.AddTriangle(vector4, vector2, vector1);
            meshBuilder.AddTriangle(vector3, vector2, vector4);
            Model = meshBuilder.ToMeshGeometry3D();
            CustomPointMaterial = new CustomPointMaterial { Color = PointCloudColor };

            Update();
        }

        public void Update()
        {
            // Without a plane the transform is left as it is; before the first plane it is unset
            // and its getter would throw.
            if (Tool.Plane != null)
            {
                //手动配置后需要更新transform
                UpdatePlane();
            }
            // Points are only replaced when there is a cloud. With no input, the last cloud stays
            // on screen.
            if (Tool.InputPointCloud != null)
            {
                var inputPointCloud = Tool.InputPointCloud;
                Points.Positions = inputPointCloud.HelixPoints();

            }
        }

        private void UpdatePlane()
        {
            // Order matters: the square is sized in its own plane first, then turned to the
            // plane's normal (A, B, C), then moved by the offset computed from A, B, C and D.
            ScaleTransform3D scaleTransform = new ScaleTransform3D(Tool.PreviewSize.Width, Tool.PreviewSize.Height, 1);
            Transform3D rotationTransform = TransformUtility.MakeRotationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C);
            Transform3D translationTransform = TransformUtility.MakeTranslationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C, Tool.Plane.D);
            Transform3DGroup modelTransforms = new Transform3DGroup();
            modelTransforms.Children.Add(scaleTransform);
            modelTransforms.Children.Add(rotationTransform);
            modelTransforms.Children.Add(translationTransform);
            // The flag marks this assignment as coming from code, so the setter stores it without
            // changing PreviewSize.
            isSettingByCode = true;
            ModelTransform = modelTransforms;
            isSettingByCode = false;

        }       

       
    }
}
