/*
 * Mirrors the settings of an ImageConvertTool as bindable properties for an editing page. Each
 * setter stores the value for the view and writes it straight into the tool, so the tool holds
 * what the page shows. The constructor seeds every property from the tool, which also writes those
 * values back, and builds the localized option lists whose positions are cast to the tool's enums.
 * Choosing the convert mode cascades into the region mode, which toggles the region panel and
 * calls UpdateRegionSelected so the view can refresh its ROI box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Evrinex;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Common.WPF.Core.Theme;

using BraviLio.Tool.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageConvertToolViewModel : BaseToolItemPage
    {
        /// <summary>
        /// The tool being edited; every setter below mutates it directly.
        /// </summary>
        private ImageConvertTool _Tool;

        /// <summary>
        /// 显示ROI选中框
        /// </summary>
        public Action UpdateRegionSelected;

        /// <summary>
        /// 转换模式
        /// </summary>
        private List<string> _convertModes = null;
        public List<string> ConvertModes { get { return _convertModes; } }

        /// <summary>
        /// 区域模式
        /// </summary>
        private List<string> regionModes = null;
        public List<string> RegionModes { get { return regionModes; } }

        /// <summary>
        /// 图像尺寸修改模式
        /// </summary>
        private List<string> _resizeModes = null;
        public List<string> ResizeModes { get { return _resizeModes; } }

        /// <summary>
        /// 计算坐标系
        /// </summary>
        private List<string> spaceNameModes = null;
        public List<string> SpaceNameModes { get { return spaceNameModes; } }

        public ImageConvertToolViewModel(ImageConvertTool tool)
        {
            _Tool = tool;

            // Seeding through the properties rather than the backing store also writes the same
            // values back into the tool's Region.
            TopLeftX = _Tool.Region.X;
            TopLeftY = _Tool.Region.Y;
            RectWidth = _Tool.Region.W;
            RectHeight = _Tool.Region.H;

            // With no size on the tool, ResizeWidth = 0 first creates a Size2i(0, 100) through its
            // setter, then ResizeHeight = 0 sets its height, leaving the tool with a 0 by 0 size
            // instead of null.
            if (_Tool.ResizeSize != null)
            {
                ResizeWidth = _Tool.ResizeSize.Width;
                ResizeHeight = _Tool.ResizeSize.Height;
            }
            else
            {
                ResizeWidth = 0;
                ResizeHeight = 0;
            }

            ResizeScaleX = _Tool.ResizeScaleX;
            ResizeScaleY = _Tool.ResizeScaleY;

            // The order matters: if the tool's mode is None, the SelectedIndexMode setter already
            // forces the tool's RegionMode to None, so the next line reads None back.
            SelectedIndexMode = (int)_Tool.ConvertMode;
            SelectedIndexRegion = (int)_Tool.RegionMode;
            SelectedIndexSpaceName = (int)_Tool.SpaceNameMode;
            SelectedIndexPivot = _Tool.PivotMode;
            SelectedIndexResize = (int)_Tool.ImageResizeMode;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

            // Entry order matters: the selected index is cast straight to the matching enum, so
            // position 0 writes enum value 0, position 1 writes value 1, and so on; the same holds
            // for the three lists below.
            _convertModes = new List<string>
            {
                LanguageManage.GetString("ImageConvert_Mode_None"),
                LanguageManage.GetString("ImageConvert_Mode_Intensity"),
                LanguageManage.GetString("ImageConvert_Mode_BGR"),
            };

            regionModes = new List<string>
            {
                LanguageManage.GetString("ImageConvert_RegionShape_None"),
                LanguageManage.GetString("ImageConvert_RegionShape_Rect"),
            };

            spaceNameModes = new List<string>
            {
                LanguageManage.GetString("ImageConvert_SpaceName_Image"),
                LanguageManage.GetString("ImageConvert_SpaceName_Pixel"),
                LanguageManage.GetString("ImageConvert_SpaceName_Root"),
            };

            _resizeModes = new List<string>
            {
                LanguageManage.GetString("ImageConvert_ImageResizeMode_None"),
                LanguageManage.GetString("ImageConvert_ImageResizeMode_Size"),
                LanguageManage.GetString("ImageConvert_ImageResizeMode_Scale"),
            };

        }

        public int SelectedIndexMode
        {
            get => GetProperty<int>();
            set
            {
                _Tool.ConvertMode = (En_ConvertMode)value;
                SetProperty(value);

                // Switching to None resets the region to None as well, and the region combo box is
                // enabled only for other modes.
                if (value == (int)En_ConvertMode.None)
                {
                    SelectedIndexRegion = Convert.ToInt32(En_RegionMode.None);
                }

                RegionComboxEnable = value != (int)En_ConvertMode.None;
            }
        }
        public int SelectedIndexRegion
        {
            get => GetProperty<int>();
            set
            {
                _Tool.RegionMode = (En_RegionMode)value;

                // The rectangle fields are editable only in Rect mode; this is computed from the
                // new value before it is stored.
                RegionPanelEnable = value == (int)(En_RegionMode.Rect);

                SetProperty(value);
                 
                // Lets the view redraw or hide the ROI box after every region change, including
                // the reset triggered by choosing convert mode None.
                if (UpdateRegionSelected != null)
                {
                    UpdateRegionSelected();
                }
                
            }
        }
        /// <summary>
        /// The index is cast to En_ImageResizeMode, so the order of ResizeModes (none, size, scale)
        /// decides which value each entry writes.
        /// </summary>
        public int SelectedIndexResize
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                _Tool.ImageResizeMode = (En_ImageResizeMode)value;
            }
        }

        public bool RegionComboxEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        public bool ResizeComboxEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        public int SelectedIndexSpaceName
        {
            get => GetProperty<int>();
            set
            {
                _Tool.SpaceNameMode = (En_SpaceNameMode)value;
                SetProperty(value);
            }
        }

        /// <summary>
        /// Unlike the other selectors this holds the En_PivotMode value itself, not an int index.
        /// </summary>
        public En_PivotMode SelectedIndexPivot
        {
            get => GetProperty<En_PivotMode>();
            set
            {
                SetProperty(value);
                _Tool.PivotMode = value;
            }
        }

        /// <summary>
        /// 区域设置
        /// </summary>
        public bool RegionPanelEnable
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// Each of the four region setters writes one field of the tool's Region object in place,
        /// with no range or sign check.
        /// </summary>
        public double TopLeftX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _Tool.Region.X = value;
            }
        }
        public double TopLeftY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _Tool.Region.Y = value;
            }
        }
        public double RectWidth
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _Tool.Region.W = value;
            }
        }
        public double RectHeight
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _Tool.Region.H = value;
            }
        }

        /// <summary>
        /// When the tool has no size yet, a new one is made with a height of 100; for example,
        /// setting 640 on a null size yields 640 by 100 until ResizeHeight is set.
        /// </summary>
        public int ResizeWidth
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                if (_Tool.ResizeSize == null)
                {
                    _Tool.ResizeSize = new Size2i(value, 100);
                }
                else
                {
                    _Tool.ResizeSize.Width = value;
                }
            }
        }
        /// <summary>
        /// Mirror of ResizeWidth: a null size is created 100 wide with the given height; otherwise
        /// only Height changes.
        /// </summary>
        public int ResizeHeight
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                if (_Tool.ResizeSize == null)
                {
                    _Tool.ResizeSize = new Size2i(100, value);
                }
                else
                {
                    _Tool.ResizeSize.Height = value;
                }
            }
        }

        public double ResizeScaleX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _Tool.ResizeScaleX = value;
            }
        }

        public double ResizeScaleY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _Tool.ResizeScaleY = value;
            }
        }

        public RoutedCommand AddCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }

        public RoutedCommand SubCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }
    }
}
