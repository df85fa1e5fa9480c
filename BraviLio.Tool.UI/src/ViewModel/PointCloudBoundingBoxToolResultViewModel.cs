/*
 * Prepares what a 3D view needs to show a bounding-box tool's result: the tool's input cloud as
 * points, and one unit cube mesh placed twice through two transforms, once as the axis-aligned box
 * and once as the oriented box. The constructor sets up the point colour, two semi-transparent
 * materials and the cube, then calls Update. Update copies the cloud positions, or empties them
 * when there is no input, and rebuilds both transforms from the tool's current BoundingBox and
 * OrientedBoundingBox. Nothing here watches the tool, so Update must be called again after the
 * tool's data changes.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;
using System;
using BraviLio.Common.WPF.Core;
using Color = System.Windows.Media.Color;
namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudBoundingBoxToolResultViewModel : PointCloudBaseViewModel
    {

        PointCloudBoundingBoxTool Tool;
        public PointGeometry3D InputPoints { get;}
        /// <summary>
        /// The setter also pushes the colour into CustomPointMaterial. The null check is needed
        /// because the constructor assigns PointCloudColor before it creates that material, and the
        /// material then takes its initial colour from this property.
        /// </summary>
        public Color PointCloudColor
        {
            get { return GetProperty<Color>(); }
            set 
            { 
                SetProperty<Color>(value);
                if(CustomPointMaterial != null)
                {
                    CustomPointMaterial.Color = value;
                }
            }
        }
        public CustomPointMaterial CustomPointMaterial { get; }
        public MeshGeometry3D Model
        {
            get
            {
                // Throws rather than returning null; the constructor assigns the cube mesh before
                // anything else can read it.
                return GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            }
            set
            {
                SetProperty(value);
            }
        }
        /// <summary>
        /// 轴向包围盒的变换矩阵
        /// </summary>
        public System.Windows.Media.Media3D.Transform3D BoxModelTransform
        {
            get
            {
                // Update, which the constructor calls, always assigns this, so the throw only
                // fires if the property is read before construction has finished.
                return GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            }
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
            }
        }

        /// <summary>
        /// 轴向包围盒的模型的材质
        /// </summary>
        public PhongMaterial BoxMaterial { get; private set; }
        /// <summary>
        /// 轴向包围盒的漫反射颜色
        /// </summary>
        public Color BoxDiffuseColor
        {
            // Reads and writes BoxMaterial directly and never calls SetProperty, so the colour
            // lives only in the material, converted between the WPF and SharpDX colour types.
            get { return BoxMaterial.DiffuseColor.ToColor(); }
            set { BoxMaterial.DiffuseColor = value.ToColor4(); }
        }
        /// <summary>
        /// 定向包围盒的模型转换矩阵
        /// </summary>
        public System.Windows.Media.Media3D.Transform3D OrientedBoxModelTransform
        {
            get
            {
                return GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            }
            set
            {
                SetProperty(value);
            }
        }
        /// <summary>
        /// 定向包围盒的漫反射颜色
        /// </summary>
        public Color OrientedBoxDiffuseColor
        {
            get { return OrientedBoxMaterial.DiffuseColor.ToColor(); }
            set { OrientedBoxMaterial.DiffuseColor = value.ToColor4(); }
        }
        /// <summary>
        /// 定向包围盒模型的材质
        /// </summary>
        public PhongMaterial OrientedBoxMaterial { get; private set; }

        public PointCloudBoundingBoxToolResultViewModel(PointCloudBoundingBoxTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            PointCloudColor = BraviLio.Common.WPF.Utility.PointColor;
            InputPoints = new PointGeometry3D();
            // Alpha 0.5 makes both boxes half transparent so the points inside stay visible. The
            // two colours swap the green and blue channels: 191/255 is about 0.749, giving (0,
            // 0.749, 1) here and (0, 1, 0.749) for the oriented box.
            BoxMaterial = new PhongMaterial()
            {
                DiffuseColor = new SharpDX.Color4(0f, 191f /255, 1f, 0.5f)
            };
            OrientedBoxMaterial = new PhongMaterial()
            {
                DiffuseColor = new SharpDX.Color4(0f, 1f, 191f / 255, 0.5f)
            };
            // The cube is 1 by 1 by 1 and centred on the origin, spanning -0.5 to 0.5 on each
            // axis. Scaling it by (w, h, d) and then translating it gives a box of exactly that
            // size centred on the translation, and both Update paths rely on this.
            var boxBuilder = new MeshBuilder();
            boxBuilder.AddBox(new SharpDX.Vector3(), 1, 1, 1);
            Model = boxBuilder.ToMeshGeometry3D();
            CustomPointMaterial = new CustomPointMaterial()
            {
                Color = PointCloudColor,
            };
            Update();
        }
        public void Update()
        {

            // When the tool has no input cloud, the old points are cleared and an empty collection
            // is assigned, so the view does not keep showing a previous cloud.
            if (Tool.InputPointCloud != null)
            {
                var cloud = Tool.InputPointCloud;
                InputPoints.Positions = cloud.HelixPoints();
            }
            else
            {
                InputPoints.ClearAllGeometryData();
                InputPoints.Positions = new Vector3Collection();
            }
            UpdateBox();
            UpdateOrientedBox();

        }
        void UpdateBox()
        {
            var transform = new System.Windows.Media.Media3D.Transform3DGroup();
            // The centre is the midpoint of each axis and the scale is the extent. For MinBound
            // (0, 2, -1) and MaxBound (4, 6, 1), the centre is (2, 4, 0) and the scale is (4, 4,
            // 2).
            double centerX = (Tool.BoundingBox.MaxBound.X + Tool.BoundingBox.MinBound.X) / 2;
            double centerY = (Tool.BoundingBox.MaxBound.Y + Tool.BoundingBox.MinBound.Y) / 2;
            double centerZ = (Tool.BoundingBox.MaxBound.Z + Tool.BoundingBox.MinBound.Z) / 2;
            var centerTranslate = new System.Windows.Media.Media3D.TranslateTransform3D(centerX, centerY, centerZ);
            var scale = new System.Windows.Media.Media3D.ScaleTransform3D(
                    Tool.BoundingBox.MaxBound.X - Tool.BoundingBox.MinBound.X,
                   Tool.BoundingBox.MaxBound.Y - Tool.BoundingBox.MinBound.Y,
                    Tool.BoundingBox.MaxBound.Z - Tool.BoundingBox.MinBound.Z);

            // Order matters, because a Transform3DGroup applies its children in sequence. Scaling
            // first about the origin and then translating keeps the box centred on the computed
            // centre; translating first would also scale the offset.
            transform.Children.Add(scale);
            transform.Children.Add(centerTranslate);
            BoxModelTransform = transform;



        }
        /// <summary>
        /// Builds the oriented box with scale, then rotation, then translation. The cube is sized
        /// and turned about its own centre before it is moved to the pose position. The Euler
        /// values are passed exactly as the pose stores them.
        /// </summary>
        void UpdateOrientedBox()
        {
            var transform = new System.Windows.Media.Media3D.Transform3DGroup();
            var translate = new System.Windows.Media.Media3D.TranslateTransform3D(
                Tool.OrientedBoundingBox.Pose.Translation.X,
                Tool.OrientedBoundingBox.Pose.Translation.Y,
                Tool.OrientedBoundingBox.Pose.Translation.Z);
            var rotation = BraviLio.Common.WPF.TransformUtility.MakeRotationTransformFromEuler(
                Tool.OrientedBoundingBox.Pose.Euler.X,
                Tool.OrientedBoundingBox.Pose.Euler.Y,
                Tool.OrientedBoundingBox.Pose.Euler.Z
                );
            var scale = new System.Windows.Media.Media3D.ScaleTransform3D(
                Tool.OrientedBoundingBox.Size.Width,
                Tool.OrientedBoundingBox.Size.Height,
                Tool.OrientedBoundingBox.Size.Depth);
            transform.Children.Add(scale);
            transform.Children.Add(rotation);
            transform.Children.Add(translate);
            OrientedBoxModelTransform = transform;
        }
    }
}
