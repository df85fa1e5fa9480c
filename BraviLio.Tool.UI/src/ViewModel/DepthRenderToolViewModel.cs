/*
 * Backs the depth render tool's settings page: color scheme, range mode and the minimum and
 * maximum distances. Each setter writes the value into the tool first and then into the base class
 * store, so the tool and the bound UI change together. The constructor seeds every property from
 * the tool, which writes the same values straight back. It then builds the localized choice lists,
 * whose positions stand for the enum values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Tool.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthRenderToolViewModel : BaseToolItemPage
    {
        private DepthRenderTool _Tool;

        private List<string> _ColorTypes;
        private List<string> _RegionModes;

        public ObservableCollection<ImageInfo> ImageList
            = new ObservableCollection<ImageInfo>();

        public DepthRenderToolViewModel(DepthRenderTool tool)
        {
            _Tool = tool;
            // Casting the enum to int gives the list position. ColorTypeIndex is set before
            // _ColorTypes exists, which works because its setter only touches the tool and the
            // store.
            ColorTypeIndex = (int)_Tool.ColorType;
            RangeModeIndex = (int)_Tool.ColorRangeMode;

            MinDistance = _Tool.MinDistance;
            MaxDistance = _Tool.MaxDistance;

            // Sets the panel flag from whether the tool's mode is ABS. The RangeModeIndex setter
            // on the line above has also set this flag, from whether the index is 0.
            RangePanelEnable = _Tool.ColorRangeMode == En_DepthRender_ColorRangeMode.ABS;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

            // Entry order must match the numeric values of En_DepthRender_OutputColorType, because
            // ColorTypeIndex is cast straight to that enum.
            _ColorTypes = new List<string>(new string[] {
                    LanguageManage.GetString("DepthRenderTool_COLORTYPE_RAINBOW"),
                    LanguageManage.GetString("DepthRenderTool_COLORTYPE_BLUERED"),
                    LanguageManage.GetString("DepthRenderTool_COLORTYPE_GRAY")
                });
            _RegionModes = new List<string>(new string[] {
                LanguageManage.GetString("DepthRenderTool_COLOR_RANGE_ABS"),
                LanguageManage.GetString("DepthRenderTool_COLOR_RANGE_DYNAMIC") });
        }

        public bool RangePanelEnable
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        public ImageSource DepthRenderImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty<ImageSource>(value); }
        }

        /// <summary>
        /// 0 彩虹 1 蓝红 2 灰度
        /// </summary>
        public int ColorTypeIndex
        {
            get => GetProperty<int>();
            set
            {
                // This is a direct cast, so an index outside the enum's defined values reaches the
                // tool unchanged.
                _Tool.ColorType = (En_DepthRender_OutputColorType)value;
                SetProperty<int>(value);
            }
        }

        /// <summary>
        /// 0 绝对 1 动态
        /// </summary>
        public int RangeModeIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                _Tool.ColorRangeMode = (En_DepthRender_ColorRangeMode)value;
                // Index 0 enables the distance inputs and any other index disables them. For
                // example, choosing 1 sets RangePanelEnable to false.
                RangePanelEnable = (value == 0);
                SetProperty<int>(value);
            }
        }

        /// <summary>
        /// mm
        /// </summary>
        public int MinDistance
        {
            get => GetProperty<int>();
            set { _Tool.MinDistance = value; SetProperty<int>(value); }
        }

        /// <summary>
        /// mm
        /// </summary>
        public int MaxDistance
        {
            get => GetProperty<int>();
            set { _Tool.MaxDistance = value; SetProperty<int>(value); }
        }

        /// <summary>
        /// These return the same list instances each time, built once in the constructor.
        /// </summary>
        public List<string> ColorTypes { get => _ColorTypes; }
        public List<string> RegionModes { get => _RegionModes; }

        public RoutedCommand AddCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty<RoutedCommand>(value); }
        }

        public RoutedCommand SubCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty<RoutedCommand>(value); }
        }
    }
}
