/*
 * Shows a transform tool's input cloud and its transformed output in two colours. The constructor
 * stores the tool, sets the colours, creates the geometries and materials, then calls Update.
 * Update copies the tool's current input and output clouds into the existing geometries, so
 * calling it again refreshes the view after the tool runs.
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
    /// <summary>
    /// Has no properties or state, and its internal access keeps it out of reach of other
    /// assemblies.
    /// </summary>
    internal class PointCloudTransformToolResultInfoViewModel : ObservableObject
    {
        public PointCloudTransformToolResultInfoViewModel()
        {
           
        }
    }

    public class PointCloudTransformToolResultViewModel : PointCloudBaseViewModel
    {
        private PointCloudTransformTool Tool;
        public PointGeometry3D Points { get; }
        public PointGeometry3D OutputPoints { get; }
        /// <summary>
        /// The colours are assigned before the materials are created, so the null check makes those
        /// first assignments only store the value. Later changes recolour the material.
        /// </summary>
        public System.Windows.Media.Color PointCloudColor { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value); 
                if (CustomPointMaterial != null)
                    CustomPointMaterial.Color = value;
            } }
        public CustomPointMaterial? CustomPointMaterial { get; }

        public System.Windows.Media.Color OutputPointCloudColor { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value); 
                if (OutputCustomPointMaterial != null)
                    OutputCustomPointMaterial.Color = value;
            } }
        public CustomPointMaterial? OutputCustomPointMaterial { get; }

        public PointCloudTransformToolResultViewModel(PointCloudTransformTool tool)
        {
            Tool = tool;
            Title = Tool.Name;

            // At this point only the colours are stored; the materials below take them as their
            // starting colours.
            PointCloudColor = BraviLio.Common.WPF.Utility.PointColor;
            OutputPointCloudColor = BraviLio.Common.WPF.Utility.PointColor1;
            Points = new PointGeometry3D();
            OutputPoints = new PointGeometry3D();
            CustomPointMaterial = new CustomPointMaterial()
            {
                Color = PointCloudColor
            };
            OutputCustomPointMaterial = new CustomPointMaterial()
            {
                Color = OutputPointCloudColor
            };
            // Called after the geometries exist, because Update writes into them.
            Update();
        }
        public void Update()
        {
            // A null cloud clears the geometry and leaves an empty position list instead of
            // keeping the previous points.
            if (Tool.InputPointCloud != null)
            {
                var pointcloud = Tool.InputPointCloud;
                Points.Positions = pointcloud.HelixPoints();
            }
            else
            {
                Points.ClearAllGeometryData();
                Points.Positions = new();
            }

            // The output is handled on its own: before a run it is empty while the input is still
            // drawn.
            if (Tool.OutputPointCloud != null)
            {
                var pointcloud = Tool.OutputPointCloud;
                OutputPoints.Positions = pointcloud.HelixPoints();
            }
            else
            {
                OutputPoints.ClearAllGeometryData();
                OutputPoints.Positions = new();
            }
        }
    }
}
