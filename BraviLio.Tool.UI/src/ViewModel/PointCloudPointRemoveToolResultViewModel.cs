/*
 * Pairs a result view model, which draws a point-removal tool's input and output clouds in two
 * colours, with a settings view model that mirrors the tool's removal parameters. Each settings
 * setter stores the value for binding and writes it straight into the tool. Update works the other
 * way, pulling the tool's values in through those same setters. Choosing a removal method also
 * switches which parameter group is visible.
 */
using HelixToolkit.SharpDX.Core;
using System.Collections.Generic;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using System.Windows.Input;
using BraviLio;


namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudPointRemoveToolResultInfoViewModel : ObservableObject
    {
        public PointCloudPointRemoveToolResultInfoViewModel()
        {
          
        }
    }

    public class PointCloudPointRemoveToolResultViewModel : PointCloudBaseViewModel
    {
        private PointCloudPointRemoveTool Tool;
        public PointGeometry3D InputPoints { get; }
        public PointGeometry3D OutputPoints { get; }

        /// <summary>
        /// The constructor sets this colour before it creates InputCustomPointMaterial, so the null
        /// check lets the setter only store the value at that point. Afterwards each change
        /// recolours the material.
        /// </summary>
        public System.Windows.Media.Color InputPointCloudColor { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value); 
                if (InputCustomPointMaterial != null)
                    InputCustomPointMaterial.Color = value;
            } }
        public CustomPointMaterial? InputCustomPointMaterial { get; }

        public System.Windows.Media.Color OutputPointCloudColor { get => GetProperty<System.Windows.Media.Color>(); set { SetProperty(value); 
                if (OutputCustomPointMaterial != null)
                    OutputCustomPointMaterial.Color = value;
            } }
        public CustomPointMaterial? OutputCustomPointMaterial { get; }


        public PointCloudPointRemoveToolResultViewModel(PointCloudPointRemoveTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            // Created before Update, which sets Positions on these instances rather than replacing
            // them.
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
            // Input and output are refreshed independently. For example, with an input loaded and
            // no output computed yet, only the input is drawn. The output geometry is cleared and
            // given an empty position list, so the previous result does not linger.
            if (Tool.InputPointCloud != null)
            {
                var pointcloud = Tool.InputPointCloud;
                InputPoints.Positions = pointcloud.HelixPoints();
            }
            else
            {
                InputPoints.ClearAllGeometryData();
                InputPoints.Positions = new();
            }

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

    public class PointCloudPointRemoveToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private PointCloudPointRemoveTool Tool;

        public PointCloudPointRemoveToolViewModel(PointCloudPointRemoveTool tool)
        {
            // Must be assigned before Update, because every setter that Update triggers writes
            // into Tool.
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }
        /// <summary>
        /// Each tool value is assigned through its property setter, which raises the change
        /// notification and writes the same value back into the tool. RemoveMethodTypeIndex is set
        /// last, and its setter also recomputes the three visibility flags.
        /// </summary>
        public void Update()
        {
            RemoveNaN = Tool.RemoveNaN;
            RemoveInfinite = Tool.RemoveInfinite;
            NbPoints = Tool.NbPoints;
            SearchRadius = Tool.SearchRadius;
            NbNeighbors = Tool.NbNeighbors;
            StdRatio = Tool.StdRatio;
            RemoveMethodTypeIndex = (int)Tool.RemoveMethod;
        }
        /// <summary>
        /// The selected index is cast to RemoveMethodType by its integer value, so the position of
        /// each entry here decides which enum member it selects.
        /// </summary>
        public readonly List<string> RemoveMethodTypeList = new List<string> {
        "重复的点",
        "非有限",
        "半径异常",
        "统计值异常"
        };
        /// <summary>
        /// Only the RemoveMethodTypeIndex setter changes these three flags.
        /// </summary>
        public System.Windows.Visibility IsNonFinite { get => GetProperty<System.Windows.Visibility>(); set => SetProperty(value); }
        public System.Windows.Visibility IsRadiusOutlier { get => GetProperty<System.Windows.Visibility>(); set => SetProperty(value); }

        public System.Windows.Visibility IsStaticsticalOutlier { get => GetProperty<System.Windows.Visibility>(); set => SetProperty(value); }

        public int RemoveMethodTypeIndex
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // The chained assignment sets IsStaticsticalOutlier, then IsRadiusOutlier, then
                // the local isChecked to Collapsed, and IsNonFinite then copies isChecked. All
                // three groups start hidden, and at most one is made visible below. Index 0 leaves
                // all three hidden; index 2 shows only the radius group.
                System.Windows.Visibility isChecked = IsRadiusOutlier = IsStaticsticalOutlier = System.Windows.Visibility.Collapsed;
                IsNonFinite = isChecked;
                if (value == 1)
                    IsNonFinite = System.Windows.Visibility.Visible;
                else if (2 == value)
                    IsRadiusOutlier = System.Windows.Visibility.Visible;
                else if (3 == value)
                    IsStaticsticalOutlier = System.Windows.Visibility.Visible;
                // The tool receives the method after the visibility flags are updated, as the enum
                // value with the same integer.
                Tool.RemoveMethod = (PointCloudPointRemoveTool.RemoveMethodType)value;
            }
        }

        /// <summary>
        /// This and every property below follow one pattern: store the value for binding, then copy
        /// it into the matching tool member. None of them validate or clamp the value.
        /// </summary>
        public bool RemoveNaN
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.RemoveNaN = value;
            }
        }
        public bool RemoveInfinite
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.RemoveInfinite = value;
            }
        }
        public int NbPoints
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.NbPoints = value;
            }
        }
        public double SearchRadius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SearchRadius = value;
            }
        }
        public int NbNeighbors
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.NbNeighbors = value;
            }
        }
        public double StdRatio
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.StdRatio = value;
            }
        }
    }
}
