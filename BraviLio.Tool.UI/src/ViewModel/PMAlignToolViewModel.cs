/*
 * Acts as a two-way bridge between the pattern-match tool's settings and the WPF view. Update
 * copies the tool's regions, anchor, magnification, count, score, angle range and scale range into
 * bindable properties. Every tool-backed setter writes the new value straight back into the
 * matching tool field. Because Update goes through those setters, it also rewrites each value into
 * the tool, so calling it after the tool changes resyncs the view without losing anything. The
 * three Show flags never touch the tool and report changes only through PropertyChageAction, and
 * the region-shape indices drive their enable flags.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using BraviLio.Core;
using VM = BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core;
using System.Windows.Input;
using BraviLio.Tool.Common;
using HelixToolkit.SharpDX.Core.Shaders;
using SharpDX.Direct3D11;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Windows.Media;
using BraviLio.Common.WPF.Core.Implementation;
using MaterialDesignThemes.Wpf;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PMAlignToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private PM2dTool Tool;

        /// <summary>
        /// 区域形状
        /// </summary>
        public readonly List<string> RegionShapeList = new List<string>() { "Rectangle", "无-使用整个图像" };

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="tool"></param>
        public PMAlignToolViewModel(PM2dTool tool)
        {
            Tool = tool;
            // The display flags start on; their setters invoke PropertyChageAction only if it is
            // already non-null at this point of construction.
            ShowAnchors = true;
            ShowCoordinateAxes = true;
            ShowMatchRegions = true;

            // ButtonClickCommand, AddCommand and SubCommand are not declared in this class, so
            // they are inherited; each view model gets its own fresh RoutedCommand instances.
            ButtonClickCommand = new RoutedCommand();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

            // Update runs last, so the bindable properties start from the tool's current settings
            // rather than from default zeros.
            Update();
        }

        public void Update()
        {
            // The enable flag is written first and then the index, whose setter rewrites the same
            // flag. IsUseSearchRegion true gives enable true and index 0, and false gives enable
            // false and index 1, so both writes agree.
            SearchRegionShapeEnable = Tool.IsUseSearchRegion;
            SearchRegionShapeIndex = Tool.IsUseSearchRegion ? 0 : 1;

            TrainRegionShapeEnable = Tool.IsUseTrainRegion;
            TrainRegionShapeIndex = Tool.IsUseTrainRegion ? 0 : 1;

            // Each assignment passes through a setter that stores the value back into the tool, so
            // this block reads and then rewrites every listed tool field in turn.
            TrainRegionOriginX = Tool.TrainROI.X;
            TrainRegionOriginY = Tool.TrainROI.Y;
            TrainRegionLengthX = Tool.TrainROI.W;
            TrainRegionLengthY = Tool.TrainROI.H;

            TrainOriginX = Tool.TrainAnchor.X;
            TrainOriginY = Tool.TrainAnchor.Y;
            TrainMinMag = Tool.TrainMinMag;

            SearchX = Tool.MatchROI.X;
            SearchY = Tool.MatchROI.Y;
            SearchWidth = Tool.MatchROI.W;
            SearchHeight = Tool.MatchROI.H;

            ApproximateCount = Tool.ApproximateCount;
            MinScore = Tool.MinScore;
            // X holds the lower bound and Y the upper bound of each range, matching how the Min
            // and Max setters below write them.
            AngleRangeMin = Tool.AngleRange.X;
            AngleRangeMax = Tool.AngleRange.Y;
            ScaleRangeMin = Tool.ScaleRange.X;
            ScaleRangeMax = Tool.ScaleRange.Y;
        }

        #region UI属性

        /// <summary>
        /// 模型图像
        /// </summary>
        public ImageSource PatternImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 模型区域
        /// </summary>
        public Rect PatternRect
        {
            get => GetProperty<Rect>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 训练区域X
        /// </summary>
        public int TrainRegionOriginX
        {
            get => GetProperty<int>();
            set
            {
                // This is the pattern shared by every tool-backed setter below. It stores the
                // value in the view model and then writes it into the matching tool field at once,
                // with no validation or clamping, so the tool holds the last value entered.
                SetProperty(value);
                Tool.TrainROI.X = value;
            }
        }

        /// <summary>
        /// 训练区域Y
        /// </summary>
        public int TrainRegionOriginY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.TrainROI.Y = value;
            }
        }

        /// <summary>
        /// 训练区域W
        /// </summary>
        public int TrainRegionLengthX
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.TrainROI.W = value;
            }
        }

        /// <summary>
        /// 训练区域H
        /// </summary>
        public int TrainRegionLengthY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.TrainROI.H = value;
            }
        }

        /// <summary>
        /// 训练锚点X
        /// </summary>
        public double TrainOriginX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.TrainAnchor.X = value;
            }
        }

        /// <summary>
        /// 训练锚点Y
        /// </summary>
        public double TrainOriginY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.TrainAnchor.Y = value;
            }
        }

        public double TrainMinMag
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.TrainMinMag = value;
            }
        }

        public int SearchX
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // SearchX through SearchHeight write into MatchROI, while the TrainRegion
                // properties write into TrainROI; the tool keeps the two rectangles separately.
                Tool.MatchROI.X = value;
            }
        }

        public int SearchY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.MatchROI.Y = value;
            }
        }

        public int SearchWidth
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.MatchROI.W = value;
            }
        }

        public int SearchHeight
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.MatchROI.H = value;
            }
        }

        /// <summary>
        /// 匹配接受数量
        /// </summary>
        public int ApproximateCount
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.ApproximateCount = value;
            }
        }

        /// <summary>
        /// 最小匹配分数
        /// </summary>
        public double MinScore
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.MinScore = value;
            }
        }

        /// <summary>
        /// 角度范围最小值
        /// </summary>
        public double AngleRangeMin
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.AngleRange.X = value;
            }
        }

        /// <summary>
        /// 角度范围最大值
        /// </summary>
        public double AngleRangeMax
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.AngleRange.Y = value;
            }
        }

        /// <summary>
        /// 尺度范围最小值
        /// </summary>
        public double ScaleRangeMin
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.ScaleRange.X = value;
            }
        }

        /// <summary>
        /// 尺度范围最大值
        /// </summary>
        public double ScaleRangeMax
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.ScaleRange.Y = value;
            }
        }

        /// <summary>
        /// 训练区域形状
        /// </summary>
        public int TrainRegionShapeIndex
        {
            get => GetProperty<int>();
            set
            {
                // Index 0 turns the training region on, and every other value, including -1, turns
                // it off; the enable setter then passes the result on to IsUseTrainRegion.
                SetProperty(value);
                if (value == 0)
                {
                    TrainRegionShapeEnable = true;
                }
                else
                {
                    TrainRegionShapeEnable = false;
                }
            }
        }

        /// <summary>
        /// 训练形状使能
        /// </summary>
        public bool TrainRegionShapeEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // Setting this flag directly does not move TrainRegionShapeIndex, so the index
                // shown in the view can disagree with the flag until Update runs again.
                Tool.IsUseTrainRegion = value;
            }
        }

        /// <summary>
        /// 搜索区域形状
        /// </summary>
        public int SearchRegionShapeIndex
        {
            get => GetProperty<int>();
            set
            {
                // This follows the same rule as TrainRegionShapeIndex: only index 0 enables the
                // search region.
                SetProperty(value);
                if (value == 0)
                {
                    SearchRegionShapeEnable = true;
                }
                else
                {
                    SearchRegionShapeEnable = false;
                }
            }
        }

        /// <summary>
        /// 搜索区域使能
        /// </summary>
        public bool SearchRegionShapeEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // As with the training flag, a direct write here leaves SearchRegionShapeIndex
                // unchanged.
                Tool.IsUseSearchRegion = value;
            }
        }

        /// <summary>
        /// 是否显示锚点
        /// </summary>
        public bool ShowAnchors
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // The name string passed to PropertyChageAction must match what the listener
                // checks for; this flag lives only in the view model and is never stored in the
                // tool.
                PropertyChageAction?.Invoke("ShowAnchors", value);
            }
        }

        /// <summary>
        /// 是否显示坐标系
        /// </summary>
        public bool ShowCoordinateAxes
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowCoordinateAxes", value);
            }
        }

        /// <summary>
        /// 是否显示匹配区域
        /// </summary>
        public bool ShowMatchRegions
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("ShowMatchRegions", value);
            }
        }
        #endregion
    }
}
