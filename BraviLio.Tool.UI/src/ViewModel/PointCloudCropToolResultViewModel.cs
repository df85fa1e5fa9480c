/*
 * Prepares the crop tool's result for a 3D view: input and output clouds as two point geometries
 * with separate colours, and a unit cube shaped into the crop box by ModelTransform. Data flows
 * both ways. UpdateBox builds the transform from the tool's CropBox pose and size. When the
 * transform is set from outside, for example by a manipulator bound to it, the ModelTransform
 * setter breaks it back down into CropBox translation, Euler angles and size, and raises
 * DataChanged. The isSettingByCode flag keeps code-driven updates from looping back into the tool.
 */
using HelixToolkit.Wpf.SharpDX;
using System;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class PointCloudCropToolResultViewModel : PointCloudBaseViewModel
    {
        public HelixToolkit.SharpDX.Core.PointGeometry3D InputPoints { get; }
        public HelixToolkit.SharpDX.Core.PointGeometry3D OutputPoints { get; }


        private PointCloudCropTool _tool;

        public HelixToolkit.SharpDX.Core.MeshGeometry3D Model
        {
            get
            {
                return GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null"); ;
            }
            set
            {
                SetProperty(value);
            }
        }
        /// <summary>
        /// 变换矩阵
        /// </summary>
        bool isSettingByCode = false;
        /// <summary>
        /// Throws if read before the constructor's UpdateBox call has assigned it.
        /// </summary>
        public System.Windows.Media.Media3D.Transform3D ModelTransform
        {
            get
            {
                return GetProperty<System.Windows.Media.Media3D.Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            }
            set
            {
                SetProperty<System.Windows.Media.Media3D.Transform3D>(value);
                // While isSettingByCode is true, the new transform is only stored. The method
                // returns before the tool is written or DataChanged is raised.
                if(isSettingByCode)
                {
                    return;
                }
                // With the scale, rotation and translation order that UpdateBox uses, the matrix
                // offsets equal the translation alone, because scale and rotation add no offset.
                _tool.CropBox.Pose.Translation.X = value.Value.OffsetX;
                _tool.CropBox.Pose.Translation.Y = value.Value.OffsetY;
                _tool.CropBox.Pose.Translation.Z = value.Value.OffsetZ;
                // The tool's pose and size are then overwritten from the same matrix, one
                // component at a time.
                var (x, y, z) = BraviLio.Common.WPF.TransformUtility.ExtractEulerFromTransfrom(value);
                _tool.CropBox.Pose.Euler.X = x;
                _tool.CropBox.Pose.Euler.Y = y;
                _tool.CropBox.Pose.Euler.Z = z;
                var (width, height, depth) = BraviLio.Common.WPF.TransformUtility.ExtractScaleFromTransform(value);
                _tool.CropBox.Size.Width = width;
                _tool.CropBox.Size.Height = height;
                _tool.CropBox.Size.Depth = depth;
                // Raised only after all nine values are written, so a listener sees a complete
                // box. The null-conditional call means having no listener is fine.
                this.DataChanged?.Invoke();
            }
        }
        public HelixToolkit.Wpf.SharpDX.PhongMaterial BoxMaterial { get; private set; }
        public System.Windows.Media.Color InputPointCloudColor
        {
            get
            {
                return GetProperty<System.Windows.Media.Color>();
            }
            set
            {
                SetProperty<System.Windows.Media.Color>(value);
                // The constructor sets this colour before it creates InputCustomPointMaterial, so
                // the material may still be null here; the material then copies this colour when
                // it is created.
                if(InputCustomPointMaterial != null)
                {
                    InputCustomPointMaterial.Color = value;
                }
            }

        }
        public CustomPointMaterial InputCustomPointMaterial { get; }
        public System.Windows.Media.Color OutputPointCloudColor
        {
            get
            {
                return GetProperty<System.Windows.Media.Color>();
            }
            set
            {
                SetProperty<System.Windows.Media.Color>(value);
                if(OutputCustomPointMaterial != null)
                {
                    OutputCustomPointMaterial.Color = value;
                }
            }

        }
        public CustomPointMaterial OutputCustomPointMaterial { get; }

        public System.Windows.Media.Color DiffuseColor
        {
            // Stored only in BoxMaterial, with no SetProperty call, converted between the WPF and
            // SharpDX colour types.
            get { return BoxMaterial.DiffuseColor.ToColor(); }
            set { BoxMaterial.DiffuseColor = value.ToColor4(); }
        }

        public PointCloudCropToolResultViewModel(PointCloudCropTool tool)
        {
            this._tool = tool;
            Title = _tool.Name;
            InputPoints = new HelixToolkit.SharpDX.Core.PointGeometry3D();
            OutputPoints = new HelixToolkit.SharpDX.Core.PointGeometry3D();
            // Called before the materials and cube exist. This works because Update only touches
            // the two point geometries created just above.
            Update();
            // Alpha 0.5 keeps the crop box half transparent over the points.
            BoxMaterial = new HelixToolkit.Wpf.SharpDX.PhongMaterial()
            {
                DiffuseColor = new SharpDX.Color4(0f, 191f / 255, 1f, 0.5f)
            };
            InputPointCloudColor = BraviLio.Common.WPF.Utility.PointColor;
            OutputPointCloudColor = BraviLio.Common.WPF.Utility.PointColor1;
            var boxBuilder = new HelixToolkit.SharpDX.Core.MeshBuilder();
            // A unit cube centred on the origin, so scale (w, h, d) followed by translation yields
            // a w by h by d box centred on the pose translation.
            boxBuilder.AddBox(new SharpDX.Vector3(), 1, 1, 1);
            Model = boxBuilder.ToMeshGeometry3D();

            InputCustomPointMaterial = new CustomPointMaterial()
            {
                Color = InputPointCloudColor
            };
            OutputCustomPointMaterial = new CustomPointMaterial()
            {
                Color = OutputPointCloudColor
            };
            // Uses the default isBycode = true, so the first transform is only stored and is
            // neither written back to the tool nor announced through DataChanged.
            UpdateBox();

        }
        /// <summary>
        /// With isBycode true the setter just stores the transform. With false, the setter also
        /// breaks it back down into the tool and raises DataChanged. The flag is reset to false
        /// afterwards so that later outside assignments write back again.
        /// </summary>
        public void UpdateBox(bool isBycode = true)
        {
            var transform = new System.Windows.Media.Media3D.Transform3DGroup();
            var translate = new System.Windows.Media.Media3D.TranslateTransform3D(_tool.CropBox.Pose.Translation.X, _tool.CropBox.Pose.Translation.Y, _tool.CropBox.Pose.Translation.Z);
            var rotation = BraviLio.Common.WPF.TransformUtility.MakeRotationTransformFromEuler(_tool.CropBox.Pose.Euler.X, _tool.CropBox.Pose.Euler.Y, _tool.CropBox.Pose.Euler.Z);
            var scale = new System.Windows.Media.Media3D.ScaleTransform3D(
                _tool.CropBox.Size.Width,
                _tool.CropBox.Size.Height,
                _tool.CropBox.Size.Depth);
            // Scale, then rotation, then translation: the cube is sized and turned about its own
            // centre before being moved, which is also what lets the setter read the translation
            // straight from the offsets.
            transform.Children.Add(scale);
            transform.Children.Add(rotation);
            transform.Children.Add(translate);

            if (isBycode)
            {
                this.isSettingByCode = true;
            }
            else
            {
                this.isSettingByCode = false;
            }
            this.ModelTransform = transform;
            this.isSettingByCode = false;
        }


        /// <summary>
        /// Output is refreshed before input. A null cloud on either side clears that geometry and
        /// assigns an empty collection instead of keeping stale points.
        /// </summary>
        public void Update()
        {
            if (this._tool.OutputPointCloud != null)
            {
                var cloud = this._tool.OutputPointCloud;
                OutputPoints.Positions = cloud.HelixPoints();
            }
            else
            {
                OutputPoints.ClearAllGeometryData();
                OutputPoints.Positions = new HelixToolkit.SharpDX.Core.Vector3Collection();
            }


            if (this._tool.InputPointCloud != null)
            {
                var cloud = this._tool.InputPointCloud;
                InputPoints.Positions = cloud.HelixPoints();
            }
            else
            {
                InputPoints.ClearAllGeometryData();
                InputPoints.Positions = new HelixToolkit.SharpDX.Core.Vector3Collection();
            }

        }
    }
}
