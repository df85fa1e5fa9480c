/*
 * Binds the down-sample method choice and its four parameters. DownSampleMethodIndex drives four
 * visibility flags so that only the panel for the chosen method is shown, and it casts the index
 * into the tool's method enum. Update pulls every value from the tool and sets the index last.
 * Each setter writes straight back into the tool, so Update's assignments return the same values
 * to it.
 */
using System.Collections.Generic;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudDownSampleToolViewModel : BraviLio.Common.WPF.Core.ObservableObjectAction, BraviLio.Common.WPF.Core.IDataUpdate
    {
        PointCloudDownSampleTool Tool;

        /// <summary>
        /// Four display labels whose positions 0 to 3 match the branches in DownSampleMethodIndex
        /// for IsVoxel, IsUniform, IsRandom and IsFarthestPoint.
        /// </summary>
        public readonly List<string> DownSampleMethodTypeList = new List<string>()
        {
            "体素","均匀","随机","最远点"
        };
        public PointCloudDownSampleToolViewModel(PointCloudDownSampleTool tool) : base()
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }
        public void Update()
        {
            VoxelSize = Tool.VoxelSize;
            EveryPoints = Tool.EveryPoints;
            SamplingRatio = Tool.SamplingRatio;
            NumSamples = Tool.NumSamples;
            // The enum is cast to int so that its numeric value selects both the label and the
            // visible panel.
            DownSampleMethodIndex = (int)Tool.DownSampleMethod;
        }

        public System.Windows.Visibility IsVoxel
        {
            get
            {
                return GetProperty<System.Windows.Visibility>();
            }
            set
            {
                SetProperty<System.Windows.Visibility>(value);
            }
        }
        public System.Windows.Visibility IsUniform
        {
            get
            {
                return GetProperty<System.Windows.Visibility>();
            }
            set
            {
                SetProperty<System.Windows.Visibility>(value);
            }
        }
        public System.Windows.Visibility IsRandom
        {
            get
            {
                return GetProperty<System.Windows.Visibility>();
            }
            set
            {
                SetProperty<System.Windows.Visibility>(value);
            }
        }
        public System.Windows.Visibility IsFarthestPoint
        {
            get
            {
                return GetProperty<System.Windows.Visibility>();
            }
            set
            {
                SetProperty<System.Windows.Visibility>(value);
            }
        }
        public int DownSampleMethodIndex
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty<int>(value);
                // All four flags are collapsed first so that at most one becomes visible. For
                // example, value 2 leaves only IsRandom visible. A value outside 0 to 3 leaves all
                // four collapsed.
                IsVoxel = IsUniform = IsRandom = IsFarthestPoint = System.Windows.Visibility.Collapsed;
                if (value == 0)
                {
                    IsVoxel = System.Windows.Visibility.Visible;
                }
                else if (value == 1)
                {
                    IsUniform = System.Windows.Visibility.Visible;
                }
                else if (2 == value)
                {
                    IsRandom = System.Windows.Visibility.Visible;
                }
                else if (3 == value)
                {
                    IsFarthestPoint = System.Windows.Visibility.Visible;
                }
                // The cast is unchecked, so any integer, including one outside 0 to 3, is stored
                // in the tool as a method value.
                Tool.DownSampleMethod = (PointCloudDownSampleTool.DownSampleMethodType)value;
            }
        }
        public double VoxelSize
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                // Stored in the tool no matter which method is selected; the other parameters keep
                // their values while hidden.
                Tool.VoxelSize = value;
            }
        }
        public int EveryPoints
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty<int>(value);
                Tool.EveryPoints = value;
            }
        }
        public double SamplingRatio
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.SamplingRatio = value;
            }
        }
        public int NumSamples
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty<int>(value);
                Tool.NumSamples = value;
            }
        }

    }
}
