/*
 * Prepares the down-sample tool's input and output clouds for a 3D view as two point geometries,
 * each with its own colour material. The constructor sets the colours before it creates the
 * materials, which then copy them, and finally calls Update. Update copies the positions from the
 * tool's current clouds and must be called again for new tool output to appear.
 */
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class PointCloudDownSampleToolResultViewModel : PointCloudBaseViewModel
    {
        PointCloudDownSampleTool Tool;
        public PointGeometry3D InputPoints { get; }
        public PointGeometry3D OutputPoints { get; }
        public System.Windows.Media.Color InputPointCloudColor
        {
            get
            {
                return GetProperty<System.Windows.Media.Color>();
            }
            set
            {
                SetProperty<System.Windows.Media.Color>(value);
                // The material is still null during construction, because the colour is assigned
                // first; later changes reach the material directly.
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
                // Same guard as the input colour, for the same construction order.
                if (OutputCustomPointMaterial != null)
                {
                    OutputCustomPointMaterial.Color = value;
                }
            }
        }
        public CustomPointMaterial OutputCustomPointMaterial { get; }
        public PointCloudDownSampleToolResultViewModel(PointCloudDownSampleTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            InputPoints = new PointGeometry3D();
            OutputPoints = new PointGeometry3D();
            InputPointCloudColor = BraviLio.Common.WPF.Utility.PointColor;
            OutputPointCloudColor = BraviLio.Common.WPF.Utility.PointColor1;
            InputCustomPointMaterial = new CustomPointMaterial()
            {
                Color = InputPointCloudColor
            };
            OutputCustomPointMaterial = new CustomPointMaterial()
            {
                Color = OutputPointCloudColor
            };
            Update();
        }
        public void Update()
        {
            // Output is refreshed before input. When either cloud is null, that geometry is
            // cleared and given an empty collection so no stale points remain.
            if (Tool.OutputPointCloud != null)
            {
                var cloud = Tool.OutputPointCloud;
                OutputPoints.Positions = cloud.HelixPoints();
            }
            else
            {
                OutputPoints.ClearAllGeometryData();
                OutputPoints.Positions = new Vector3Collection();
            }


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
        }
    }

}
