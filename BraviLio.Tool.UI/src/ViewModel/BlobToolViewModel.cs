/*
 * Binds the blob tool's settings to a WPF editor. Each property setter stores its value through
 * SetProperty, and most of them also write it straight onto the wrapped BlobTool, so an edit
 * changes the tool at once. The constructor reads the tool's current state back into these
 * properties. The selected segmentation mode decides which parameter panel is visible and which
 * mode's parameters are loaded. SetParams rebuilds the localized option lists so a language change
 * can be picked up. Morphology steps are kept as ID/name pairs whose ID indexes MorphologyList,
 * and the tool's measurement filters are copied into a MeasurementsSetViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using BraviLio.App;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Tool.UI.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class BlobToolViewModel : ObservableObjectAction,IDataUpdate
    {
        #region Private Properties
        /// <summary>
        /// The tool being edited; most parameter setters below write their new value through to it.
        /// </summary>
        private BlobTool Tool;
        public MeasurementsSetViewModel _MSetViewModel;
        /// <summary>
        /// Display names in segmentation-mode order; SegmentationMethodIndex casts a position in
        /// this list directly to Blob.ThresholdMode, so this order must match that enum.
        /// </summary>
        public List<string> SegmentationMethodList = new List<string>() { LanguageManage.GetString("Segmentation_Hard"),
                                                                          LanguageManage.GetString("Segmentation_Soft"),
                                                                          LanguageManage.GetString("Segmentation_RelativeHard"),
                                                                          LanguageManage.GetString("Segmentation_HardDynamic"),
                                                                          LanguageManage.GetString("Segmentation_RelativeSoft"),
                                                                          LanguageManage.GetString("Segmentation_PixelMapping"),
                                                                          LanguageManage.GetString("Segmentation_SubtractImage"),};
        /// <summary>
        /// Two polarity choices; the Polar_*Index setters turn position 0 into a false polarity
        /// flag on the tool and position 1 into true.
        /// </summary>
        public ObservableCollection<string> PolarList = new ObservableCollection<string>() { LanguageManage.GetString("Segmentation_LightBlobsDarkBackground"),
                                                                                              LanguageManage.GetString("Segmentation_DarkBlobsLightBackground")};
        /// <summary>
        /// Position 0 is no region and position 1 is a rectangle; the Shape setter treats only 1 as
        /// a rectangle.
        /// </summary>
        public List<string> RegionShapeList = new List<string>() { LanguageManage.GetString("Roi_None"),
                                                                   LanguageManage.GetString("Roi_Rectangle")};

        /// <summary>
        /// Morphology operation names indexed by operation ID. Entry 0 is an empty string, so ID 0
        /// shows as a blank name and valid IDs run from 0 to 16; an ID outside that range makes the
        /// lookup throw ArgumentOutOfRangeException.
        /// </summary>
        public List<string> MorphologyList = new List<string>() {"",LanguageManage.GetString("BlobTool_Morphology_HorizontalErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_HorizontalDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_HorizontalOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_HorizontalCloseOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleCloseOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalCloseOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleCloseOperation")};

        /// <summary>
        /// Morphology steps shown in the editor, in order; it starts as a copy of Tool.Morphs and
        /// is changed by AddMorphology and Delete.
        /// </summary>
        public ObservableCollection<MorphologySelectInfo> MorphologySelectList = new ObservableCollection<MorphologySelectInfo>();

        #endregion

        #region Ctor

        /// <summary>
        /// Order matters here. The segmentation index is set first so the matching panel and
        /// parameters load, and the morphology and measurement lists are built next. Update then
        /// copies the ROI, shape and morphology flag. The two display flags are set last, so
        /// PropertyChageAction is notified with true.
        /// </summary>
        public BlobToolViewModel(BlobTool tool)
        {
            Tool = tool;
            // Each command is a new RoutedCommand with no handler attached here.
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            AddMorphologyCommand = new RoutedCommand();

            // Converts the tool's stored mode string to its enum and then to an index. Assigning
            // it runs the SegmentationMethodIndex setter, which sets panel visibility, writes the
            // mode string back to the tool and loads that mode's parameters; the next call loads
            // them once more.
            SegmentationMethodIndex = (int)Blob.StringToMode(Tool.SegMode);
            SetSegmentationMethodIndex();

            // Each stored morphology ID becomes an entry whose name is looked up by that ID; for
            // example, ID 2 takes the third string of MorphologyList.
            foreach (var row in Tool.Morphs)
            {
                MorphologySelectList.Add(new MorphologySelectInfo { Name = MorphologyList[row], ID = row });
            }

            // One measurement entry is added per tool output, before the filter loop below looks
            // entries up by ID.
            _MSetViewModel = new MeasurementsSetViewModel();
            foreach (var value in Tool.Outputs)
            {
                _MSetViewModel.Add(value);
            }
            // Filterkeys and Filtervalues are parallel: the i-th value holds the minimum in Width
            // and the maximum in Height. A matching entry gets TypeIndex 1 and those bounds cast
            // to int, which truncates, so a Width of 10.7 becomes 10. Keys with no matching entry
            // are skipped.
            for (int i = 0; i < Tool.Filterkeys.Count; i++)
            {
                var data = _MSetViewModel.SetInfoList.Where(x => x.ID == Tool.Filterkeys[i]).FirstOrDefault();
                if (null != data)
                {
                    data.TypeIndex = 1;
                    data.MinValue = (int)Tool.Filtervalues[i].Width;
                    data.MaxValue = (int)Tool.Filtervalues[i].Height;
                }
            }

            Update();
            ShowResults = true;
            ShowSearchRegion = true;
        }

        /// <summary>
        /// Copies the ROI, shape and morphology-enable values from the tool into the properties.
        /// Each setter writes the same value back to the tool, and the Shape setter also sets
        /// RegionShapeEnable, so calling this after the tool changes refreshes the view.
        /// </summary>
        public void Update()
        {
            EnableMorph = Tool.EnableMorph;
            Shape = Tool.Shape;
            TopLeftX = Tool.RectRoi.X;
            TopLeftY = Tool.RectRoi.Y;

            RectWidth = Tool.RectRoi.W;
            RectHeight = Tool.RectRoi.H;

        }

        /// <summary>
        /// Rebuilds every localized option list from LanguageManage, then rebuilds
        /// MorphologySelectList. That last step must follow SetMorphologyList so the step names use
        /// the new strings.
        /// </summary>
        public void SetParams()
        {
            SetSegmentation();
            SetMorphologyList();
            SetPolarList();
            SetRegionShapeList();

            SetMorphologySelectList();
            
        }

        /// <summary>
        /// Rebuilt from Tool.Morphs, so the list ends up holding exactly the tool's IDs, named from
        /// the current MorphologyList.
        /// </summary>
        private void SetMorphologySelectList()
        {
            MorphologySelectList.Clear();
            foreach (var row in Tool.Morphs)
            {
                MorphologySelectList.Add(new MorphologySelectInfo { Name = MorphologyList[row], ID = row });
            }
        }
        /// <summary>
        /// Assigns a new list instance rather than changing the existing one; the other list
        /// builders below do the same.
        /// </summary>
        private void SetRegionShapeList()
        {
            RegionShapeList = new List<string>() { LanguageManage.GetString("Roi_None"),
                                                   LanguageManage.GetString("Roi_Rectangle")};
        }

        private void SetPolarList()
        {
            PolarList = new ObservableCollection<string>() { LanguageManage.GetString("Segmentation_LightBlobsDarkBackground"),
                                                              LanguageManage.GetString("Segmentation_DarkBlobsLightBackground")};
        }

        private void SetSegmentation()
        {
            SegmentationMethodList = new List<string>() { LanguageManage.GetString("Segmentation_Hard"),
                                                          LanguageManage.GetString("Segmentation_Soft"),
                                                          LanguageManage.GetString("Segmentation_RelativeHard"),
                                                          LanguageManage.GetString("Segmentation_HardDynamic"),
                                                          LanguageManage.GetString("Segmentation_RelativeSoft"),
                                                          LanguageManage.GetString("Segmentation_PixelMapping"),
                                                          LanguageManage.GetString("Segmentation_SubtractImage"),};
        }


        private void SetMorphologyList()
        {
            MorphologyList = new List<string>() {"",LanguageManage.GetString("BlobTool_Morphology_HorizontalErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_HorizontalDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_HorizontalOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_HorizontalCloseOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_RectangleCloseOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_VerticalCloseOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleErode"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleDilation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleOpenOperation"),
                                                                    LanguageManage.GetString("BlobTool_Morphology_CircleCloseOperation")};
        }

        /// <summary>
        /// Loads from the tool only the parameters of the currently selected mode; the other modes'
        /// properties keep whatever values they last had. Each polarity flag becomes index 0 when
        /// false and 1 when true. HardDynamic loads only its polarity, and an index that matches no
        /// mode loads nothing.
        /// </summary>
        private void SetSegmentationMethodIndex()
        {
            if (SegmentationMethodIndex == (int)Blob.ThresholdMode.Hard)
            {
                Polar_HardIndex = Tool.Polar_Hard == false ? 0 : 1;
                HardThreshold = Tool.HardThreshold;
            }
            else if (SegmentationMethodIndex == (int)Blob.ThresholdMode.Soft)
            {
                Polar_SoftIndex = Tool.Polar_Soft == false ? 0 : 1;
                SoftLowThreshold = Tool.SoftLowThreshold;
                SoftHighThreshold = Tool.SoftHighThreshold;
            }
            else if (SegmentationMethodIndex == (int)Blob.ThresholdMode.RelativeHard)
            {
                Polar_RelativeHardIndex = Tool.Polar_RelativeHard == false ? 0 : 1;
                RelativeHardRatio = Tool.RelativeHardRatio;
                RelativeHardLowTail = Tool.RelativeHardLowTail;
                RelativeHardHighTail = Tool.RelativeHardHighTail;
            }
            else if (SegmentationMethodIndex == (int)Blob.ThresholdMode.HardDynamic)
            {
                Polar_HardDynamicIndex = Tool.Polar_HardDynamic == false ? 0 : 1;
            }
            else if (SegmentationMethodIndex == (int)Blob.ThresholdMode.RelativeSoft)
            {
                Polar_RelativeSoftIndex = Tool.Polar_RelativeSoft == false ? 0 : 1;
                RelativeSoftLowRatio = Tool.RelativeSoftLowRatio;
                RelativeSoftHighRatio = Tool.RelativeSoftHighRatio;
                RelativeSoftLowTail = Tool.RelativeSoftLowTail;
                RelativeSoftHighTail = Tool.RelativeSoftHighTail;
            }
            else if (SegmentationMethodIndex == (int)Blob.ThresholdMode.PixelMapping)
            {
                Polar_PixelMappingIndex = Tool.Polar_PixelMapping == false ? 0 : 1;
                MapLowThreshold = Tool.MapLowThreshold;
                MapHighThreshold = Tool.MapHighThreshold;

            }
            else if (SegmentationMethodIndex == (int)Blob.ThresholdMode.SubtractImage)
            {
                Polar_SubtractImageIndex = Tool.Polar_SubtractImage == false ? 0 : 1;

                SubtractThreshold = Tool.SubtractThreshold;

            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Not stored on the tool. Besides updating the property, it reports the name and the new
        /// value through PropertyChageAction when one is set.
        /// </summary>
        public bool ShowSearchRegion
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke(nameof(ShowSearchRegion), value);
            }
        }
        public bool ShowResults
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke(nameof(ShowResults), value);
            }
        }
        /// <summary>
        /// Index 0 sets the tool's hard polarity flag to false, and any other index, not just 1,
        /// sets it to true.
        /// </summary>
        public int Polar_HardIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_Hard = false;
                }
                else
                {
                    Tool.Polar_Hard = true;
                }
            }
        }
        /// <summary>
        /// Writes the value to the tool unchanged; no range check is made here.
        /// </summary>
        public int HardThreshold
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.HardThreshold = value;
            }
        }

        /// <summary>
        /// Same index-to-flag mapping as Polar_HardIndex, for the soft mode.
        /// </summary>
        public int Polar_SoftIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_Soft = false;
                }
                else
                {
                    Tool.Polar_Soft = true;
                }
            }
        }
        public int SoftLowThreshold
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.SoftLowThreshold = value;
            }
        }
        public int SoftHighThreshold
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.SoftHighThreshold = value;
            }
        }

        public int Polar_RelativeHardIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_RelativeHard = false;
                }
                else
                {
                    Tool.Polar_RelativeHard = true;
                }
            }
        }

        /// <summary>
        /// Rounds to four decimals before storing, so 0.123456 becomes 0.1235, and the property and
        /// the tool hold the same rounded value.
        /// </summary>
        public double RelativeHardLowTail
        {
            get { return GetProperty<double>(); }
            set
            {
                value = Math.Round(value, 4);
                SetProperty<double>(value);
                Tool.RelativeHardLowTail = value;

            }
        }

        public double RelativeHardHighTail
        {
            get { return GetProperty<double>(); }
            set
            {
                value = Math.Round(value, 4);
                SetProperty<double>(value);
                Tool.RelativeHardHighTail = value;
            }
        }

        /// <summary>
        /// Unlike the tail values, the ratio is passed to the tool without rounding.
        /// </summary>
        public double RelativeHardRatio
        {
            get { return GetProperty<double>(); }
            set
            {
                SetProperty<double>(value);
                Tool.RelativeHardRatio = value;
            }
        }

        /// <summary>
        /// The only HardDynamic parameter this view model exposes.
        /// </summary>
        public int Polar_HardDynamicIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_HardDynamic = false;
                }
                else
                {
                    Tool.Polar_HardDynamic = true;
                }
            }
        }

        public int Polar_RelativeSoftIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_RelativeSoft = false;
                }
                else
                {
                    Tool.Polar_RelativeSoft = true;
                }
            }
        }

        /// <summary>
        /// Rounded to four decimals, like the relative-hard tails.
        /// </summary>
        public double RelativeSoftLowTail
        {
            get { return GetProperty<double>(); }
            set
            {
                value = Math.Round(value, 4);
                SetProperty<double>(value);
                Tool.RelativeSoftLowTail = value;

            }
        }

        public double RelativeSoftHighTail
        {
            get { return GetProperty<double>(); }
            set
            {
                value = Math.Round(value, 4);
                SetProperty<double>(value);
                Tool.RelativeSoftHighTail = value;
            }
        }
        public double RelativeSoftLowRatio
        {
            get { return GetProperty<double>(); }
            set
            {
                SetProperty<double>(value);
                Tool.RelativeSoftLowRatio = value;
            }
        }

        public double RelativeSoftHighRatio
        {
            get { return GetProperty<double>(); }
            set
            {
                SetProperty<double>(value);
                Tool.RelativeSoftHighRatio = value;
            }
        }
        public int Polar_PixelMappingIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_PixelMapping = false;
                }
                else
                {
                    Tool.Polar_PixelMapping = true;
                }
            }
        }

        /// <summary>
        /// MapLowThreshold and MapHighThreshold are written to the tool as given; nothing here
        /// keeps low below high.
        /// </summary>
        public int MapLowThreshold
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.MapLowThreshold = value;
            }
        }

        public int MapHighThreshold
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.MapHighThreshold = value;
            }
        }
        public int Polar_SubtractImageIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 0)
                {
                    Tool.Polar_SubtractImage = false;
                }
                else
                {
                    Tool.Polar_SubtractImage = true;
                }
            }
        }
        public int SubtractThreshold
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.SubtractThreshold = value;
            }
        }

        /// <summary>
        /// A null value is kept in the property but not passed on, so the tool keeps its previous
        /// standard image.
        /// </summary>
        public VisionImage StandardImage
        {
            get { return GetProperty<VisionImage>(); }
            set
            {
                SetProperty<VisionImage>(value);
                if (value != null)
                {
                    Tool.StandardImage = value;
                }
            }
        }


        /// <summary>
        /// Each of the four ROI setters writes one field of Tool.RectRoi; Update fills all four
        /// from the tool.
        /// </summary>
        public int TopLeftX
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.RectRoi.X = value;
            }
        }
        public int TopLeftY
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.RectRoi.Y = value;
            }
        }
        public int RectWidth
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.RectRoi.W = value;
            }
        }
        public int RectHeight
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                Tool.RectRoi.H = value;
            }
        }
        /// <summary>
        /// Only 1, the Rectangle position in RegionShapeList, selects a rectangle and enables the
        /// region fields. Any other value, including 0 or an out-of-range index, sets the tool to
        /// no region.
        /// </summary>
        public int Shape
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                if (value == 1)
                {
                    Tool.Shape =(int)BlobSearchRoi.Rectangle;
                    RegionShapeEnable = true;
                }
                else
                {
                    Tool.Shape = (int)BlobSearchRoi.None;
                    RegionShapeEnable = false;
                }
            }
        }
        /// <summary>
        /// Set only by the Shape setter and not stored on the tool.
        /// </summary>
        public bool RegionShapeEnable
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }
        /// <summary>
        /// Written straight to the tool; Update reads it back from the tool.
        /// </summary>
        public bool EnableMorph
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                Tool.EnableMorph = value;
            }
        }

        /// <summary>
        /// The seven Is* visibility flags are driven by SetVisiblity, which leaves at most one of
        /// them Visible at a time.
        /// </summary>
        public Visibility IsSubstractImage
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }
        public Visibility IsPixelMap
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }

        public Visibility IsRelativeSoftSeg
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }

        public Visibility IsPolarHardDynamic
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }

        public Visibility IsRelativeHardSeg
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }

        public Visibility IsSoftSeg
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }

        public Visibility IsHardSeg
        {
            get { return GetProperty<Visibility>(); }
            set { SetProperty<Visibility>(value); }
        }


        /// <summary>
        /// The setter switches the panels first, then writes the mode string to the tool, and
        /// finally reads that mode's parameters back. For example, choosing the Soft position shows
        /// only IsSoftSeg and loads the soft polarity and both soft thresholds.
        /// </summary>
        public int SegmentationMethodIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                SetVisiblity(value);
                Tool.SegMode = Blob.ModeToString((Blob.ThresholdMode)value);
                SetSegmentationMethodIndex();
            }
        }

        /// <summary>
        /// Appends a step without checking for duplicates, so the same ID may appear more than
        /// once; only this collection changes here.
        /// </summary>
        public void AddMorphology(int i)
        {
            MorphologySelectList.Add(new MorphologySelectInfo { Name = MorphologyList[i], ID = i });
        }
        /// <summary>
        /// Collapses all seven panels, then shows the one matching the mode; a value that matches
        /// no mode leaves them all collapsed.
        /// </summary>
        private void SetVisiblity(int value)
        {
            IsPixelMap = IsSubstractImage = IsRelativeSoftSeg = IsPolarHardDynamic = IsRelativeHardSeg = IsSoftSeg = IsHardSeg = Visibility.Collapsed;

            if (value == (int)Blob.ThresholdMode.Hard)
            {
                IsHardSeg = Visibility.Visible;
            }
            else if (value == (int)Blob.ThresholdMode.Soft)
            {
                IsSoftSeg = Visibility.Visible;
            }
            else if (value == (int)Blob.ThresholdMode.RelativeHard)
            {
                IsRelativeHardSeg = Visibility.Visible;
            }
            else if (value == (int)Blob.ThresholdMode.HardDynamic)
            {
                IsPolarHardDynamic = Visibility.Visible;
            }
            else if (value == (int)Blob.ThresholdMode.RelativeSoft)
            {
                IsRelativeSoftSeg = Visibility.Visible;
            }
            else if (value == (int)Blob.ThresholdMode.PixelMapping)
            {
                IsPixelMap = Visibility.Visible;

            }
            else if (value == (int)Blob.ThresholdMode.SubtractImage)
            {
                IsSubstractImage = Visibility.Visible;
            }
        }

        /// <summary>
        /// Removes by position, not by ID; a negative or too-large index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal void Delete(int selectedIndex)
        {
            MorphologySelectList.RemoveAt(selectedIndex);
        }

        public RoutedCommand AddMorphologyCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty<RoutedCommand>(value); }
        }
        #endregion
    }

    /// <summary>
    /// One morphology step: ID indexes MorphologyList, and Name is the display string copied when
    /// the entry was created, so it changes with a language switch only once SetParams rebuilds the
    /// list.
    /// </summary>
    public class MorphologySelectInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
