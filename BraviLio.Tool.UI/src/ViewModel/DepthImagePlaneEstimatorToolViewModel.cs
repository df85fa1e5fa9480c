/*
 * Binds the plane estimator's region-of-interest settings to its tool. Each setter stores the
 * value in the base class store and then writes it into the tool's ROI fields, so UI edits reach
 * the tool at once. Update copies the tool's ROI mode and rotated-rectangle geometry into these
 * properties, which also writes them back to the tool. The constructor calls Update after creating
 * the three commands.
 */
using System;
using System.Windows.Input;

using static BraviLio.App.DepthImagePlaneEstimator;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImagePlaneEstimatorToolViewModel : ObservableObjectAction, IDataUpdate
    {
        DepthImagePlaneEstimatorTool Tool;

        public DepthImagePlaneEstimatorToolViewModel(DepthImagePlaneEstimatorTool tool)
        {
            Tool = tool;
            ShoWRegion = true;

            ButtonClickCommand = new RoutedCommand();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

            Update();
        }
        public void Update()
        {
            // Rectangle gives index 0. Any other mask mode gives 1, which the setter turns into
            // CalculationRange.
            ROIModeIndex = Tool.RoiMode.Equals(EnSelectRoiMask.Rectangle) ? 0 : 1;
            RRectX = Tool.RoiRRect.Center.X;
            RRectY = Tool.RoiRRect.Center.Y;
            RRectWidth = Tool.RoiRRect.Size.Width;
            RRectHeight = Tool.RoiRRect.Size.Height;
            RRectRotation = Tool.RoiRRect.Angle;
        }
        public int ROIModeIndex
        {
            get => GetProperty<int>(); set
            {
                SetProperty<int>(value);
                // Index 1 switches the tool to CalculationRange and clears RoiModeEnable. Index 0
                // or any other value selects Rectangle and sets RoiModeEnable true.
                if (1 == value)
                {
                    Tool.RoiMode = EnSelectRoiMask.CalculationRange;
                    RoiModeEnable = false;
                }
                else
                {
                    Tool.RoiMode = EnSelectRoiMask.Rectangle;
                    RoiModeEnable = true;
                }
            }
        }
        public bool RoiModeEnable { get => GetProperty<bool>(); set => SetProperty<bool>(value); }
        public double RRectX { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Center.X = value; } }
        public double RRectY { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Center.Y = value; } }
        public double RRectWidth { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Size.Width = value; } }
        public double RRectHeight { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Size.Height = value; } }
        public double RRectRotation { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.RoiRRect.Angle = value; } }

        /// <summary>
        /// Unlike the ROI values, this is not stored in the tool. The change is passed on by name
        /// through PropertyChageAction when a handler is attached.
        /// </summary>
        public bool ShoWRegion { get => GetProperty<bool>(); set { SetProperty<bool>(value); PropertyChageAction?.Invoke("ShoWRegion", value); } }
    }
}
