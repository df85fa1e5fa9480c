/*
 * Shows the depth-to-point-cloud result either as a depth image or as a 3D point cloud.
 * ImageTypeIndex switches the two Visibility flags, and PointCloudColor keeps the point material's
 * color in step. Update copies the tool's output cloud into the point geometry, or empties it when
 * there is none. The constructor runs these steps in an order that lets each find what it needs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using HelixToolkit.SharpDX.Core;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthToPointCloudToolResultViewModel : PointCloudBaseViewModel
    {
        DepthToPointCloudTool Tool;

        public ImageSource MainImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty<ImageSource>(value); }
        }
        /// <summary>
        /// Index 0 shows the depth image and collapses the cloud. Any other value, for example 1
        /// for "PointCloud" in ImageTypeList, does the reverse.
        /// </summary>
        public int ImageTypeIndex { get => GetProperty<int>(); set { SetProperty<int>(value); if (0 == value) { DepthImageVisible = Visibility.Visible; PointCloudVisible = Visibility.Collapsed; } else { DepthImageVisible = Visibility.Collapsed; PointCloudVisible = Visibility.Visible; } } }
        public Visibility PointCloudVisible { get => GetProperty<Visibility>(); set => SetProperty<Visibility>(value); }
        public Visibility DepthImageVisible { get => GetProperty<Visibility>(); set => SetProperty<Visibility>(value); }
        /// <summary>
        /// The null check matters because the constructor sets this color before the material
        /// exists. The material then takes the color when it is created.
        /// </summary>
        public Color PointCloudColor { get => GetProperty<Color>(); set { SetProperty<Color>(value); if (CustomPointMaterial != null) CustomPointMaterial.Color = value; } }

        public ObservableCollection<string> ImageTypeList = new ObservableCollection<string>()
        {
          "DepthImage", "PointCloud"
        };

        public CustomPointMaterial CustomPointMaterial { get; }
        public PointGeometry3D Points { get; }

        public DepthToPointCloudToolResultViewModel(DepthToPointCloudTool tool)
        {
            ImageTypeIndex = 0;
            Tool = tool;
            PointCloudColor = BraviLio.Common.WPF.Utility.PointColor;
            Points = new PointGeometry3D();
            CustomPointMaterial = new CustomPointMaterial { Color = PointCloudColor };
            Update();
        }

        public void Update()
        {
            if (Tool.OutputPointCloud != null)
            {
                var pointCloud = Tool.OutputPointCloud;
                Points.Positions = pointCloud.HelixPoints();
            }
            else
            {
                // An empty collection replaces any earlier points, so a missing output leaves no
                // stale cloud behind.
                Points.Positions = new Vector3Collection(0);
            }
        }
    }
}
