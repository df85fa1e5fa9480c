/*
 * Holds the line style chosen for a tool's drawn output: its color, thickness and dash pattern. It
 * also provides lookups that turn a saved brush or dash string back into list indexes. Choosing an
 * index resolves it through ColorList or LineStyleList into LineBrush or LineStyle. Those setters,
 * like LineThickness, report the new value through PropertyChageAction under the property's name.
 * The last color entry is a reusable custom slot that CustomColor and unmatched brushes overwrite.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.ViewModel
{
    public class OutputStyleViewModel : ObservableObjectAction
    {
        /// <summary>
        /// Holds sixteen entries: fifteen named brushes and, last, the custom slot, which starts
        /// out as white.
        /// </summary>
        public ObservableCollection<ColorInfo> ColorList;

        /// <summary>
        /// Dash patterns stored as space-separated number lists for DoubleCollection.Parse. The
        /// empty first entry parses to an empty collection, which draws a solid line.
        /// </summary>
        public ObservableCollection<string> LineStyleList;

        public OutputStyleViewModel()
        {
            ColorList = new ObservableCollection<ColorInfo>();
            InitColorList();

            LineStyleList = new ObservableCollection<string>();
            InitLineStyleList();

            // Both lists are filled before these index properties are set, because their setters
            // index into the lists. LineStyleIndex 0 yields the empty dash collection, and
            // LineBrushIndex 0 yields black.
            LineStyleIndex = 0;
            LineThickness = 1;
            LineBrushIndex = 0;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }

        private void InitLineStyleList()
        {
            LineStyleList.Add("");
            LineStyleList.Add("6");
            LineStyleList.Add("3");
            LineStyleList.Add("6 3 3 3");
            LineStyleList.Add("6 3 3");
        }

        private void InitColorList()
        {
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Black"), Value = Brushes.Black });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_DarkRed"), Value = Brushes.DarkRed });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Red"), Value = Brushes.Red });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_DarkGreen"), Value = Brushes.DarkGreen });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Orange"), Value = Brushes.Orange });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Green"), Value = Brushes.Green });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Yellow"), Value = Brushes.Yellow });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_DarkGray"), Value = Brushes.DarkGray });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Gray"), Value = Brushes.Gray });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_LightGray"), Value = Brushes.LightGray });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Blue"), Value = Brushes.Blue });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Purple"), Value = Brushes.Purple });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Magenta"), Value = Brushes.Magenta });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Cyan"), Value = Brushes.Cyan });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_White"), Value = Brushes.White });
            ColorList.Add(new ColorInfo() { Key = LanguageManage.GetString("Color_Custom"), Value = Brushes.White });
        }

        private void SetCustomColor(string value)
        {
            var info = ColorList.LastOrDefault();
            if (info != null)
            {
                // ColorConverter accepts a named color or a hex string such as "#FF00FF00", and a
                // string it cannot parse throws out of the CustomColor setter. The new brush
                // replaces the slot's Value, and LineBrush follows only when the custom slot is
                // the current selection.
                info.Value = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
                if (LineBrushIndex == ColorList.Count - 1)
                {
                    LineBrush = info.Value;
                }
            }
        }

        public int LineBrushIndex
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
                if (ColorList != null)
                {
                    // The value must lie between 0 and ColorList.Count - 1; anything else throws
                    // from the collection indexer.
                    LineBrush = ColorList[value].Value;
                }
            }
        }

        public void SetLineBrushIndex(Brush value)
        {
            // Matches by ToString, so a different brush instance with the same color still finds
            // its entry: a new solid red brush selects index 2. Because the search takes the first
            // hit, a white brush selects the White entry at 14 while the custom slot still holds
            // its starting white.
            var info = ColorList.Where(t => t.Value != null && t.Value.ToString().Equals(value.ToString())).FirstOrDefault();      
            if (info != null)
            {
                LineBrushIndex = ColorList.IndexOf(info);
            }
            else
            {
                // When nothing matches, the brush is written into the custom slot and that slot is
                // selected.
                int lastIndex = ColorList.Count - 1;
                ColorList[lastIndex].Value = value;
                LineBrushIndex = lastIndex;
            }
        }

        public Brush LineBrush
        {
            get
            {
                return GetProperty<Brush>();
            }
            set
            {
                SetProperty(value);
                if (value != null)
                {
                    PropertyChageAction?.Invoke("LineBrush", value);
                }
            }
        }

        public int LineThickness
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
                PropertyChageAction?.Invoke("LineThickness", value);
            }
        }

        public void SetLineStyleIndex(string value)
        {
            // Needs an exact string match; an unknown pattern leaves LineStyleIndex and LineStyle
            // as they were.
            var info = LineStyleList.Where(t => t.Equals(value)).FirstOrDefault();
            if (info != null)
            {
                LineStyleIndex = LineStyleList.IndexOf(info);
            }
        }

        public int LineStyleIndex
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
                if (LineStyleList != null)
                {
                    // Follows the same range rule as LineBrushIndex: the value must be a valid
                    // LineStyleList position.
                    LineStyle = DoubleCollection.Parse(LineStyleList[value]);
                }
            }
        }

        public DoubleCollection LineStyle
        {
            get
            {
                return GetProperty<DoubleCollection>();
            }
            set
            {
                SetProperty(value);

                if (value != null)
                {
                    PropertyChageAction?.Invoke("LineStyle", value);
                }
            }
        }

        public string CustomColor
        {
            get
            {
                return GetProperty<string>();
            }
            set
            {
                SetProperty(value);

                // A null color string is stored but leaves the custom slot unchanged.
                if (value != null)
                {
                    SetCustomColor(value);
                }
            }
        }
    }

    /// <summary>
    /// One color choice: Key is the localized name shown to the user and Value is the brush. For
    /// the custom slot, Value is replaced in place.
    /// </summary>
    public class ColorInfo : ObservableObject
    {
        public string Key
        {
            get
            {
                return GetProperty<string>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public Brush Value
        {
            get
            {
                return GetProperty<Brush>();
            }
            set
            {
                SetProperty(value);
            }
        }
    }
}
