/*
 * Connects a CaliperTool to its editing view. The constructor builds a CaliperToolSetViewModel for
 * the edge settings, then Update copies the tool's edge model, thresholds and region geometry into
 * it and into this object. Region properties here write straight back into Tool.Region. The edge
 * settings in SetViewModel only notify their own PropertyChageAction. RegionShapeIndex selects
 * between using the affine rectangle region and the whole image, and it keeps RegionShapeEnable
 * and Tool.IsUseRegion in step.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using BraviLio.Tool.Common;
    using BraviLio.Tool.UI.Properties;

    public class CaliperToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CaliperTool Tool;
        public CaliperToolSetViewModel SetViewModel;
        /// <summary>
        /// The order of entries matters: index 0 is the rectangle region and index 1 means the
        /// whole image, matching RegionShapeIndex.
        /// </summary>
        public readonly List<string> RegionShapeList;
        public CaliperToolViewModel(CaliperTool tool)
        {
            Tool = tool;
            SetViewModel = new CaliperToolSetViewModel();
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            this.ButtonClickCommand = new RoutedCommand();

            ShowEdgesFond = true;
            ShowRegion = true;
            this.RegionShapeList = new List<string>() { "RectangleAffine", "无-使用整个图像" };

            // Update runs last, after SetViewModel and the list exist, because it fills both.
            Update();
        }

        public void Update()
        {
            SetViewModel.EdgePairWidth = Tool.EdgePairWidth;
            // The IsSingleEdge setter already sets IsPairEdge, so the next line assigns the same
            // value again.
            SetViewModel.IsSingleEdge = Tool.ExpectedEdgeModel.SingleEdge ? EdgeType.singleEdge : EdgeType.pairEdge;
            SetViewModel.IsPairEdge = !Tool.ExpectedEdgeModel.SingleEdge;
            SetViewModel.FilterHalfSizePixels = Tool.FilterSize;
            SetViewModel.ContrastThreshold = Tool.ContrastThreshold;
            // The tool's polarity values are cast directly to EdgePolarityType, which relies on
            // the two enums sharing numeric values.
            SetViewModel.EdgePolarity0 = (EdgePolarityType)Tool.ExpectedEdgeModel.Polarity1;
            SetViewModel.EdgePolarity1 = (EdgePolarityType)Tool.ExpectedEdgeModel.Polarity2;
            SetViewModel.ScoreThreshold = Tool.ScoreThreshold;
            // Each region assignment goes through a setter that writes the value back into
            // Tool.Region.Region, leaving it as it was.
            this.CenterX = this.Tool.Region.Region.Center.X;
            this.CenterY = this.Tool.Region.Region.Center.Y;
            
            this.Width = this.Tool.Region.Region.Size.Width;
            this.Height = this.Tool.Region.Region.Size.Height;
            this.Rotation = this.Tool.Region.Region.Angle;
            RegionShapeEnable = this.Tool.IsUseRegion;
            // A tool that uses a region selects index 0 and otherwise index 1. The index setter
            // then sets RegionShapeEnable, and so Tool.IsUseRegion, to the same value again.
            RegionShapeIndex = this.Tool.IsUseRegion ? 0 : 1;
        }

        /// <summary>
        /// Index 0 turns region use on and any other index turns it off. The choice reaches the
        /// tool through RegionShapeEnable.
        /// </summary>
        public int RegionShapeIndex
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                if (value == 0)
                {
                    RegionShapeEnable = true;
                }
                else
                {
                    RegionShapeEnable = false;
                }
            }
        }

        public bool RegionShapeEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.IsUseRegion = value;
            }
        }

        /// <summary>
        /// This flag and ShowRegion only affect drawing: they are reported through
        /// PropertyChageAction and are not stored in the tool.
        /// </summary>
        public bool ShowEdgesFond
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowEdgesFond), value);
            }
        }

        public bool ShowRegion
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke(nameof(ShowRegion), value);
            }
        }

        public double Width
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Region.Region.Size.Width = value;
            }
        }

        public double Height
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Region.Region.Size.Height = value;
            }
        }

        public double CenterX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Region.Region.Center.X = value;
            }
        }

        public double CenterY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Region.Region.Center.Y = value;
            }
        }

        /// <summary>
        /// The angle is written to both the region's Angle and the region's Direction, so the two
        /// stay equal after any edit here.
        /// </summary>
        public double Rotation
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Region.Region.Angle = value;
                Tool.Region.Direction = value;
            }
        }

    }
}
