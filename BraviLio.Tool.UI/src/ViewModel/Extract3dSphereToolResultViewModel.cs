/*
 * Shows the input point cloud of an Extract3dSphereTool with a sphere mesh placed at the fitted
 * sphere. UpdateSphere loads the points, builds a unit sphere mesh and gives it a transform made
 * from the tool's centre and radius. ModelTransform also works the other way: any transform
 * assigned to it is broken down into a centre and a radius. Those are written into the tool and
 * DataChanged is raised, including when UpdateSphere assigns it.
 */
using System.Windows;
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf.SharpDX;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Extract3dSphereToolResultViewModel : PointCloudBaseViewModel
    {
        private Extract3dSphereTool Tool;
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
            get => GetProperty<MeshGeometry3D>();
            set => SetProperty(value);
        }

        public Transform3D ModelTransform
        {
            // Unlike the other result views, this getter returns null instead of throwing; it
            // stays null until a cloud is present.
            get => GetProperty<Transform3D>();
            set
            {
                SetProperty(value);
                // A null transform is stored but leaves the tool's sphere unchanged, and
                // DataChanged is not raised.
                if (value == null)
                {
                    return;
                }
                // The centre is read from the matrix offsets, which for a scale-then-translate
                // transform are the translation alone.
                Tool.Sphere.Center.X = value.Value.OffsetX;
                Tool.Sphere.Center.Y = value.Value.OffsetY;
                Tool.Sphere.Center.Z = value.Value.OffsetZ;
                SharpDX.Matrix transform = value.Value.ToMatrix();
                transform.Decompose(out SharpDX.Vector3 scaling, out SharpDX.Quaternion rotation, out SharpDX.Vector3 translation);
                // Only the X scale is used, because a sphere's transform scales all axes equally.
                // For radius 2 at centre (1, 3, 5), the matrix has 2 on its diagonal and offsets
                // 1, 3, 5, so the same centre and radius are written back.
                Tool.Sphere.Radius = scaling.X;
                // Raised on every non-null assignment, including UpdateSphere's own, so listeners
                // also hear about changes made in code.
                DataChanged?.Invoke();
            }
        }

        public Extract3dSphereToolResultViewModel(Extract3dSphereTool tool)
        {
            Tool = tool;

            Title = Tool.Name;
            PointCloudColor = Utility.PointColor;

            Points = new PointGeometry3D();
            CustomPointMaterial = new CustomPointMaterial { Color = PointCloudColor };
            // The constructor calls UpdateSphere. With no input cloud nothing is built, and Model
            // and ModelTransform stay null.
            UpdateSphere();
        }

        public void UpdateSphere()
        {
            if (Tool.InputPointCloud != null)
            {
                PointCloud pointCloud = Tool.InputPointCloud;
                Points.Positions = pointCloud.HelixPoints();

                UpdateModel();
                UpdateTransform();
            }
            else
            {
                // Without a cloud the mesh is emptied if it exists. The points and the last
                // transform are left as they are.
                Model?.ClearAllGeometryData();
            }
        }

        private void UpdateModel()
        {
            MeshBuilder meshBuilder = new MeshBuilder();
            // Radius 1 at the origin with 32 divisions each way. The true size and position come
            // only from ModelTransform.
            meshBuilder.AddSphere(new SharpDX.Vector3(0, 0, 0), 1, 32, 32);
            MeshGeometry3D model = meshBuilder.ToMeshGeometry3D();
            Model = model;
        }

        private void UpdateTransform()
        {
            // Scale comes before translation, so the centre is not scaled. Radius 2 with centre
            // (1, 3, 5) makes a sphere 2 across each half-axis, centred at (1, 3, 5). Assigning it
            // passes through the setter's write-back.
            Transform3DGroup modelTransforms = new Transform3DGroup();
            TranslateTransform3D translateTransform = new TranslateTransform3D(Tool.Sphere.Center.X, Tool.Sphere.Center.Y, Tool.Sphere.Center.Z);
                ScaleTransform3D scaleTransform = new ScaleTransform3D(Tool.Sphere.Radius, Tool.Sphere.Radius, Tool.Sphere.Radius);
                modelTransforms.Children.Add(scaleTransform);
                modelTransforms.Children.Add(translateTransform);
                
            ModelTransform = modelTransforms;
        }
    }
}
