/*
 * Shows the point cloud that a save tool receives as input, drawn in one colour. The constructor
 * creates the geometry and material and then calls Update. Update copies the tool's current input
 * cloud into the geometry, or empties the geometry when there is no input.
 */
using HelixToolkit.SharpDX.Core;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using BraviLio;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudSaveToolResultViewModel : PointCloudBaseViewModel
    {
        public PointGeometry3D Points { get; }

        /// <summary>
        /// The colour is set in the constructor before the material exists, so the null check lets
        /// that first assignment only store the value. Later changes recolour the material.
        /// </summary>
        public System.Windows.Media.Color PointCloudColor { get => GetProperty<System.Windows.Media.Color>(); set {
                SetProperty(value);
                if (CustomPointMaterial != null)
                    CustomPointMaterial.Color = value;
            } }
        public CustomPointMaterial? CustomPointMaterial { get; }

        private PointCloudSaveTool _tool;

        public PointCloudSaveToolResultViewModel(PointCloudSaveTool tool)
        {
            _tool = tool;
            Title = _tool.Name;

            // The material is created after this line and takes the stored colour as its starting
            // colour.
            PointCloudColor = BraviLio.Common.WPF.Utility.PointColor;
            Points = new PointGeometry3D();
            CustomPointMaterial = new CustomPointMaterial()
            {
                Color = PointCloudColor
            };
            Update();
        }
        public void Update()
        {
            // With no input cloud, the geometry is cleared and given an empty position list, so no
            // stale points are shown.
            if (_tool.InputPointCloud != null)
            {
                var pointcloud = _tool.InputPointCloud;
                Points.Positions = pointcloud.HelixPoints();
            }
            else
            {
                Points.ClearAllGeometryData();
                Points.Positions = new();
            }
        }
    }
}
