/*
 * Connects the volume calculator's settings panel to its tool: a minimum height, an integer
 * rectangle ROI and an ROI mode. Each setter saves the value in the base class store and then
 * copies it into the tool. Update pulls the tool's values back through those same setters. The
 * constructor creates the three commands and calls Update last, so the panel starts from the
 * tool's state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using static BraviLio.App.DepthImageHeightCalculator;
using BraviLio.Common.WPF.Core;
using System.Windows;

namespace BraviLio.Tool.UI.ViewModel
{
    public  class DepthImageVolumeCalculatorToolViewModel : ObservableObjectAction, IDataUpdate
    {
        DepthImageVolumeCalculatorTool Tool;
        /// <summary>
        /// Display names in index order. Entry 0 corresponds to ROIModeIndex 0 (Rectangle) and
        /// entry 1 to ROIModeIndex 1 (None), so the order must stay matched to that setter.
        /// </summary>
        public readonly List<string> ROIModeList = new List<string>()
        {
            "Rectangle", "无-使用整个图像"
        };
        public DepthImageVolumeCalculatorToolViewModel(DepthImageVolumeCalculatorTool tool)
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
            LeastHeight = Tool.LeastHeight;
            RectX = Tool.RoiRect.X;
            RectY = Tool.RoiRect.Y;
            RectWidth = Tool.RoiRect.W;
            RectHeight = Tool.RoiRect.H;
            // Rectangle maps to 0. Any other mode maps to 1, which the setter stores in the tool
            // as None and pairs with RoiModeEnable false.
            ROIModeIndex = Tool.RoiMode.Equals(EnSelectRoiMode.Rectangle) ? 0 : 1;
        }
        /// <summary>
        /// Unsigned, so this cannot hold a negative height.
        /// </summary>
        public uint LeastHeight { get => GetProperty<uint>(); set { SetProperty<uint>(value); Tool.LeastHeight = value; } }
        public int ROIModeIndex
        {
            get => GetProperty<int>(); set
            {
                SetProperty<int>(value);
                if (1 == value)
                {
                    Tool.RoiMode = EnSelectRoiMode.None;
                    RoiModeEnable = false;
                }
                else
                {
                    Tool.RoiMode = EnSelectRoiMode.Rectangle;
                    RoiModeEnable = true;
                }
            }
        }
        public bool RoiModeEnable { get => GetProperty<bool>(); set => SetProperty<bool>(value); }

        public int RectX { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.RoiRect.X = value; } }
        public int RectY { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.RoiRect.Y = value; } }
        public int RectWidth { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.RoiRect.W = value; } }
        public int RectHeight { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.RoiRect.H = value; } }


        public bool ShoWRegion { get => GetProperty<bool>(); set { SetProperty<bool>(value); PropertyChageAction?.Invoke("ShoWRegion", value); } }
    }
}
