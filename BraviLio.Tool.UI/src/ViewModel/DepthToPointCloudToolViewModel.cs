/*
 * Exposes a depth-to-point-cloud tool's region of interest and its region switch as bindable
 * properties, and each setter writes the edit straight back to the tool. The constructor stores
 * the tool, creates the three routed commands and calls Update. Update copies the tool's current
 * Roi and RegionEnable into the properties. Because the setters write back, that copy is a round
 * trip that leaves the tool's values unchanged.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using System.Windows;
    using System.Windows.Input;
    using MaterialDesignThemes.Wpf;
    using BraviLio;
    using BraviLio.Core;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Tool;

    public class DepthToPointCloudToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Set once in the constructor before Update runs; every setter dereferences it.
        /// </summary>
        DepthToPointCloudTool Tool;
        public DepthToPointCloudToolViewModel(DepthToPointCloudTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }

        public void Update()
        {
            X = Tool.Roi.X;
            Y = Tool.Roi.Y;
            Width = Tool.Roi.W;
            Height = Tool.Roi.H;
            RegionEnable = Tool.RegionEnable;
        }

        public bool RegionEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty<bool>(value);
                Tool.RegionEnable = value;
                // Only this property also reports its change through PropertyChageAction, passing
                // the property name and the new value; the ROI setters do not.
                PropertyChageAction?.Invoke(nameof(RegionEnable), value);
            }
        }

        public int X
        {
            get => GetProperty<int>();
            set
            {
                SetProperty<int>(value);
                Tool.Roi.X = value;
            }
        }

        public int Y
        {
            get => GetProperty<int>();
            set
            {
                SetProperty<int>(value);
                Tool.Roi.Y = value;
            }
        }


        public int Width
        {
            get => GetProperty<int>();
            set
            {
                SetProperty<int>(value);
                Tool.Roi.W = value;
            }
        }

        public int Height
        {
            get => GetProperty<int>();
            set
            {
                SetProperty<int>(value);
                Tool.Roi.H = value;
            }
        }
    }
}
