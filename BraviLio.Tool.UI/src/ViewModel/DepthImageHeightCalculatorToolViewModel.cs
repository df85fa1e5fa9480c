/*
 * Two-way bridge between the height calculator's settings panel and its tool object. Every
 * settable property stores its value in the base class store and then copies it into the matching
 * tool field, so a UI edit reaches the tool immediately. Update reads the tool's current settings
 * back into these properties. Because it goes through the same setters, each value is also written
 * back to the tool. The constructor calls Update last, so the panel opens matching the tool.
 */
using System;
using System.Windows.Input;

using static BraviLio.App.DepthImageHeightCalculator;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImageHeightCalculatorToolViewModel : ObservableObjectAction, IDataUpdate
    {
        DepthImageHeightCalculatorTool Tool;

        public DepthImageHeightCalculatorToolViewModel(DepthImageHeightCalculatorTool tool)
        {
            Tool = tool;
            // This is set before Update. The value lives only in the view model and is reported
            // through PropertyChageAction rather than stored in the tool.
            ShoWRegion = true;

            ButtonClickCommand = new RoutedCommand();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

            Update();
        }
        public void Update()
        {
            LowTailFrac = Tool.LowTailFrac;
            HighTailFrac = Tool.HighTailFrac;
            StdDevMult = Tool.StdDevMult;

            HeightRangeFilterEnabled = Tool.HeightRangeFilterEnabled;
            HeightRangeFilterLow = Tool.HeightRangeFilterLow;
            HeightRangeFilterHigh = Tool.HeightRangeFilterHigh;
            // The bool maps true to Clamp and false to Box. Any mode other than Clamp reads as
            // false, and the setter then writes Box back to the tool.
            HeightRangeFilterMode = Tool.HeightRangeFilterMode.Equals(EnHeightRangeFilterMode.Clamp) ? true : false;

            // Index 0 means RotatedRectangle and 1 means None. A tool mode of RotatedRectangle
            // gives 0, which the setter writes back and pairs with RoiModeEnable true. Any other
            // mode gives 1, which stores None in the tool and sets RoiModeEnable false.
            ROIModeIndex = Tool.RoiMode.Equals(EnSelectRoiMode.RotatedRectangle) ? 0 : 1;
            RRectX = Tool.RoiRRect.Center.X;
            RRectY = Tool.RoiRRect.Center.Y;
            RRectWidth = Tool.RoiRRect.Size.Width;
            RRectHeight = Tool.RoiRRect.Size.Height;
            RRectRotation = Tool.RoiRRect.Angle;
        }
        /// <summary>
        /// Forwards the new value with its property name through PropertyChageAction. The
        /// null-conditional call does nothing when no handler is attached.
        /// </summary>
        public bool ShoWRegion { get => GetProperty<bool>(); set { SetProperty<bool>(value); PropertyChageAction?.Invoke("ShoWRegion", value); } }

        public double LowTailFrac { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.LowTailFrac = value; } }
        public double HighTailFrac { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.HighTailFrac = value; } }
        public double StdDevMult { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.StdDevMult = value; } }

        public bool HeightRangeFilterEnabled { get => GetProperty<bool>(); set { SetProperty<bool>(value); Tool.HeightRangeFilterEnabled = value; } }
        public double HeightRangeFilterLow { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.HeightRangeFilterLow = value; } }
        public double HeightRangeFilterHigh { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.HeightRangeFilterHigh = value; } }
        public bool HeightRangeFilterMode { get => GetProperty<bool>(); set { SetProperty<bool>(value); if (value) Tool.HeightRangeFilterMode = EnHeightRangeFilterMode.Clamp; else Tool.HeightRangeFilterMode = EnHeightRangeFilterMode.Box; } }

        /// <summary>
        /// Only the value 1 selects Auto, while 0 or any other integer selects Care.
        /// </summary>
        public int RegionModeIndex { get => GetProperty<int>(); set { SetProperty<int>(value); if (1 == value) Tool.RegionMode = EnRegionMode.Auto; else Tool.RegionMode = EnRegionMode.Care; } }
        public int ROIModeIndex { get => GetProperty<int>(); set { SetProperty<int>(value); if (1 == value) { Tool.RoiMode = EnSelectRoiMode.None; RoiModeEnable = false; } else { Tool.RoiMode = EnSelectRoiMode.RotatedRectangle; RoiModeEnable = true; } } }
        public bool RoiModeEnable { get => GetProperty<bool>(); set => SetProperty<bool>(value); }
        public double RRectX { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Center.X = value; } }
        public double RRectY { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Center.Y = value; } }
        public double RRectWidth { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Size.Width = value; } }
        public double RRectHeight { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Size.Height = value; } }
        public double RRectRotation { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Angle = value; } }
    }
}
