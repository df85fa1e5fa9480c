/*
 * Shows the input point cloud of an Extract3dCylinderTool together with a mesh placed at the
 * fitted cylinder. One unit cylinder mesh is reused and turned into the fitted one by
 * ModelTransform, which Update rebuilds from the tool's radius, height and pose. Update fills
 * Points and the mesh when there is an input cloud and clears both when there is none.
 * PointCloudColor is mirrored into CustomPointMaterial so a colour change reaches the point
 * rendering.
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
    internal class Extract3dCylinderToolResultViewModel: PointCloudBaseViewModel
    {
        private Extract3dCylinderTool Tool;
        public PointGeometry3D Points { get; }

        public MeshGeometry3D Model
        {
            get => GetProperty<MeshGeometry3D>();
            set => SetProperty(value);
        }

        public Transform3D ModelTransform
        {
            // Never returns null: a missing transform throws. The constructor's call to Update
            // assigns it before any view can read it.
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set => SetProperty(value);
        }

        public Color PointCloudColor
        {

            get => GetProperty<Color>();
            set
            {
                SetProperty(value);
                // The constructor sets the colour before the material exists, so the material can
                // be null here. It is then created with that same colour.
                if (CustomPointMaterial != null)
                {
                    CustomPointMaterial.Color = value;
                } 
            }
        }

        public CustomPointMaterial CustomPointMaterial { get; }

        public Extract3dCylinderToolResultViewModel(Extract3dCylinderTool tool)
        {
            Tool = tool;

            Title = Tool.Name;
            PointCloudColor = Utility.PointColor;

            Points = new PointGeometry3D();

            CustomPointMaterial = new CustomPointMaterial { Color = PointCloudColor };

            Update();
        }

        private void UpdateModel()
        {
            MeshBuilder meshBuilder = new MeshBuilder();
            // Builds one cylinder along z from -0.5 to 0.5 with 100 sides and caps on both ends.
            // Its height of 1 means a z scale of Height gives the fitted height: a height of 10
            // spans -5 to 5 before rotation.
            meshBuilder.AddCylinder(new SharpDX.Vector3(0, 0, -0.5f), new SharpDX.Vector3(0, 0, 0.5f), 1, 100, true, true);
            MeshGeometry3D model = meshBuilder.ToMeshGeometry3D();

            Model = model;
        }

        public void Update()
        {
            // Transform3DGroup applies its children in order, so the unit mesh is scaled first,
            // then rotated by the pose's Euler angles, then moved. Rotating before scaling would
            // stretch it along the wrong axes. The transform is rebuilt even without an input
            // cloud.
            Transform3DGroup modelTransforms = new Transform3DGroup();
            ScaleTransform3D scaleTransform = new ScaleTransform3D(Tool.Cylinder.Radius, Tool.Cylinder.Radius, Tool.Cylinder.Height);
            Transform3D rotationTransform = TransformUtility.MakeRotationTransformFromEuler(Tool.Cylinder.Pose.Euler.X, Tool.Cylinder.Pose.Euler.Y, Tool.Cylinder.Pose.Euler.Z);
            TranslateTransform3D translateTransform = new TranslateTransform3D(Tool.Cylinder.Pose.Translation.X, Tool.Cylinder.Pose.Translation.Y, Tool.Cylinder.Pose.Translation.Z);
            modelTransforms.Children.Add(scaleTransform);
            modelTransforms.Children.Add(rotationTransform);
            modelTransforms.Children.Add(translateTransform);
            ModelTransform = modelTransforms;
            // With a cloud, the points are replaced and the mesh rebuilt. Without one, both are
            // emptied, and the null check covers a Model that was never built.
            if (Tool.InputPointCloud != null)
            {
                PointCloud pointCloud = Tool.InputPointCloud;
                Points.Positions = pointCloud.HelixPoints();

                UpdateModel();
            }
            else
            {
                Model?.ClearAllGeometryData();
                Points.ClearAllGeometryData();
            }
        }
    }
}
