/*
 * Mirrors a background-builder tool's region-of-interest switch and its depth ROI rectangle as
 * bindable properties. Update pulls the values from the tool through the setters, and every setter
 * writes its value back into the tool. Toggling the ROI switch also notifies any listener attached
 * through PropertyChageAction.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using System.Windows.Input;
using BraviLio;


namespace BraviLio.Tool.UI.ViewModel
{
    public class ResetBackgroundToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private BgBuilderTool Tool;

        public ResetBackgroundToolViewModel(BgBuilderTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }
        /// <summary>
        /// RoiEnable is assigned first, so its PropertyChageAction call fires during Update, before
        /// X, Y, W and H are loaded.
        /// </summary>
        public void Update()
        {
            RoiEnable = Tool.RoiEnable;
            X = Tool.AverageImage_DepthRoi.X;
            Y = Tool.AverageImage_DepthRoi.Y;
            W = Tool.AverageImage_DepthRoi.W;
            H = Tool.AverageImage_DepthRoi.H;
        }
        public bool RoiEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.RoiEnable = value;
                // The name and new value are passed to PropertyChageAction; when no action is
                // attached, the null-conditional call does nothing. No other property here raises
                // it.
                PropertyChageAction?.Invoke("RoiEnable", value);
            }
        }
        /// <summary>
        /// X, Y, W and H each write one field of Tool.AverageImage_DepthRoi and are stored without
        /// any range check against each other or the image size.
        /// </summary>
        public int X
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.AverageImage_DepthRoi.X = value;
            }
        }
        public int Y
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.AverageImage_DepthRoi.Y = value;
            }
        }
        public int W
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.AverageImage_DepthRoi.W = value;
            }
        }
        public int H
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.AverageImage_DepthRoi.H = value;
            }
        }
    }
}
