/*
 * Draws a merge tool's two input point clouds and its merged result as three separately coloured
 * point geometries, and adds a settings view model that holds no parameters. The result view model
 * creates its geometries and materials once in the constructor and then calls Update. Update
 * copies whatever clouds the tool holds at that moment into the existing geometries, so calling it
 * again after the tool changes refreshes the display. Each colour property keeps its matching
 * material in step.
 */
using HelixToolkit.SharpDX.Core;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using System.Windows.Input;
using BraviLio;


namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// Has no properties or state; constructing it only runs the base constructor.
    /// </summary>
    public class PointCloudMergeToolResultInfoViewModel : ObservableObject
    {
        public PointCloudMergeToolResultInfoViewModel()
        {
            
        }
    }

    public class PointCloudMergeToolResultViewModel : PointCloudBaseViewModel
    {
        /// <summary>
        /// Update reads the tool's clouds from this reference each time it runs.
        /// </summary>
        private PointCloudMergeTool Tool;
        public PointGeometry3D InputPoints1 { get; }
        public PointGeometry3D InputPoints2 { get; }
        public PointGeometry3D OutputPoints { get; }
        /// <summary>
        /// The setter stores the colour for binding and then copies it into CustomPointMaterial1 so
        /// the drawn points change colour. The null check is needed because the constructor sets
        /// this colour before it creates the material.
        /// </summary>
        public System.Windows.Media.Color InputPointCloudColor1 { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value);

                if (CustomPointMaterial1 != null)
                    CustomPointMaterial1.Color = value;
            } }
        /// <summary>
        /// Get-only, so it can only be set in the constructor; later colour changes go through
        /// InputPointCloudColor1.
        /// </summary>
        public CustomPointMaterial? CustomPointMaterial1 { get; }

        public System.Windows.Media.Color InputPointCloudColor2 { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value); 
                if (CustomPointMaterial2 != null)
                    CustomPointMaterial2.Color = value;
            } }
        public CustomPointMaterial? CustomPointMaterial2 { get; }

        public System.Windows.Media.Color OutputPointCloudColor { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value); 
                if (OutputCustomPointMaterial != null)
                    OutputCustomPointMaterial.Color = value;
            } }
        public CustomPointMaterial? OutputCustomPointMaterial { get; }

        public PointCloudMergeToolResultViewModel(PointCloudMergeTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            
            
            // Update assigns Positions on these objects rather than replacing them, so bindings to
            // these get-only properties stay attached to the same instances.
            InputPoints1 = new PointGeometry3D();
            InputPoints2 = new PointGeometry3D();
            OutputPoints = new PointGeometry3D();

            // The materials are still null here, so these setters only store the colours; the
            // materials below then start from the stored values.
            InputPointCloudColor1 = BraviLio.Common.WPF.Utility.PointColor;
            InputPointCloudColor2 = BraviLio.Common.WPF.Utility.PointColor2;
            OutputPointCloudColor = BraviLio.Common.WPF.Utility.PointColor1;
            CustomPointMaterial1 = new CustomPointMaterial()
            {
                Color = InputPointCloudColor1
            };
            CustomPointMaterial2 = new CustomPointMaterial()
            {
                Color = InputPointCloudColor2
            };
            OutputCustomPointMaterial = new CustomPointMaterial()
            {
                Color = OutputPointCloudColor
            };
            // Runs last because it writes into the geometries created above.
            Update();
        }
        public void Update()
        {
            // Each cloud is handled on its own. A null cloud clears the geometry and gets an empty
            // position list, so points from an earlier run are not left on screen.
            if (Tool.InputPointCloud1 != null)
            {
                var pointcloud = Tool.InputPointCloud1;
                InputPoints1.Positions = pointcloud.HelixPoints();
            }
            else
            {
                InputPoints1.ClearAllGeometryData();
                InputPoints1.Positions = new();
            }

            if (Tool.InputPointCloud2 != null)
            {
                var pointcloud = Tool.InputPointCloud2;
                InputPoints2.Positions = pointcloud.HelixPoints();
            }
            else
            {
                InputPoints2.ClearAllGeometryData();
                InputPoints2.Positions = new();
            }

            // The merged output follows the same rule: with both inputs set but no merged cloud
            // yet, the two inputs are drawn and the output is empty.
            if (Tool.MergedPointCloud != null)
            {
                var pointcloud = Tool.MergedPointCloud;
                OutputPoints.Positions = pointcloud.HelixPoints();
            }
            else
            {
                OutputPoints.ClearAllGeometryData();
                OutputPoints.Positions = new();
            }
        }
    }

    /// <summary>
    /// Assigns new routed commands to AddCommand, SubCommand and ButtonClickCommand, then calls
    /// Update, whose body is empty, so no tool values are mirrored here.
    /// </summary>
    public class PointCloudMergeToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private PointCloudMergeTool Tool;

        public PointCloudMergeToolViewModel(PointCloudMergeTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }
        public void Update()
        {
        }
    }
}
