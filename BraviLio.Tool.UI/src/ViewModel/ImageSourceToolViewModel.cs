/*
 * Exposes an ImageSourceTool's folder, loop flag and depth-colouring settings as bindable
 * properties, each setter storing the value and writing it straight to the tool. The constructor
 * creates three RoutedCommands and builds two localized option lists. It then seeds every property
 * from the tool, which also writes the same values back. Setting the range mode also drives the
 * IsDynamicRange visibility.
 */
using System.Windows.Input;
using System.Collections.Generic;

using BraviLio.Core;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;

using System.Windows;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageSourceToolViewModel : ObservableObjectAction
    {
        private ImageSourceTool Tool;
        public List<string> ColorTypes;
        public List<string> RegionModes;

        public ImageSourceToolViewModel(ImageSourceTool tool)
        {
            this.Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // FilePath reads from and writes to the tool's Folder property; IsLoop is copied and
            // written back as is.
            this.FilePath = tool.Folder;
            this.IsLoop = tool.IsLoop;

            // Colour type and range mode reach the tool as raw indexes, so the position of each
            // entry is the number the tool receives.
            this.ColorTypes = new List<string>
            {
                LanguageManage.GetString("DepthRenderTool_COLORTYPE_RAINBOW"),
                LanguageManage.GetString("DepthRenderTool_COLORTYPE_BLUERED"),
                LanguageManage.GetString("DepthRenderTool_COLORTYPE_GRAY"),
                LanguageManage.GetString("DepthRenderTool_COLORTYPE_None")
            };

            this.RegionModes = new List<string>
            {
                LanguageManage.GetString("DepthRenderTool_COLOR_RANGE_ABS"),
                LanguageManage.GetString("DepthRenderTool_COLOR_RANGE_DYNAMIC")
            };

            // Seeding RangeModeIndex through its setter also gives IsDynamicRange its first value.
            this.ColorTypeIndex = this.Tool.ColorTypeIndex;
            this.RangeModeIndex = this.Tool.RangeModeIndex;
            this.MinDistance = this.Tool.MinDistance;
            this.MaxDistance = this.Tool.MaxDistance;
        }


        public string FilePath
        {
            get => GetProperty<string>();
            set { SetProperty(value); this.Tool.Folder = value; }
        }

        public bool IsLoop
        {
            get => GetProperty<bool>();
            set { SetProperty(value); this.Tool.IsLoop = value; }
        }

        public int ColorTypeIndex
        {
            get => GetProperty<int>();
            set { SetProperty(value); this.Tool.ColorTypeIndex = value; }
        }

        public int RangeModeIndex
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value); this.Tool.RangeModeIndex = value;
                // Index 1, the second RegionModes entry, collapses whatever binds IsDynamicRange;
                // any other index, including 0, shows it.
                if (1 == value)
                {
                    IsDynamicRange = Visibility.Collapsed; 
                }
                else
                {
                    IsDynamicRange = Visibility.Visible;
                }
            }
        }

        public Visibility IsDynamicRange
        {
            get => GetProperty<Visibility>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Min and max are written one at a time with no ordering check, so the tool can hold a
        /// minimum above the maximum.
        /// </summary>
        public int MinDistance
        {
            get => GetProperty<int>();
            set { SetProperty(value); this.Tool.MinDistance = value; }
        }

        public int MaxDistance
        {
            get => GetProperty<int>();
            set { SetProperty(value); this.Tool.MaxDistance = value; }
        }
    }
}
