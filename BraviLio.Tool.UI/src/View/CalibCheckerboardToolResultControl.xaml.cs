/*
 * Shows the checkerboard calibration tool's images in a selectable list and draws the calibration
 * overlay on an image editor placed in ImageGrid. The control hooks the tool's RunCompleted event
 * while it is loaded and unhooks it on unload. Each run re-seeds the overlay from the tool's
 * origin, rotation and destination rectangle, rebuilds the image list and redraws the detected
 * points. UpdateCalibrationImage and UpdateCalibrationResultImageImage refresh single list entries
 * in place by their Tag: the first takes the orthogonal line off the editor and the second puts it
 * back. Selecting a list entry passes its Tag to ImageSelectionChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// Interaction logic for CalibCheckerboardToolResultControl.xaml
    /// </summary>
    public partial class CalibCheckerboardToolResultControl : BaseResultControl
    {
        private CalibCheckerboardTool Tool;

        /// <summary>
        /// UpdateResultImage fills this in the order input, calibration, calibration result,
        /// output, adding each only when the tool holds that image; the other methods find entries
        /// by Tag, not position.
        /// </summary>
        public ObservableCollection<ImageInfo> ImageList { get; } = new ObservableCollection<ImageInfo>();

        public CalibCheckerboardControl _calibCheckerboardControl;
        
        public Action<string> ImageSelectionChanged ;
        public CalibCheckerboardToolResultControl(CalibCheckerboardTool tool)
        {
            InitializeComponent();
            DataContext = this;
            Tool = tool;
            _calibCheckerboardControl = new Components.CalibCheckerboardControl();
            // The editor draws the overlay, its input rectangle and its orthogonal line as three
            // separate controls.
            _Editor.AddControl(_calibCheckerboardControl);
            _Editor.AddControl(_calibCheckerboardControl.InputRectangle);
            _Editor.AddControl(_calibCheckerboardControl.OrthLine);
            ImageGrid.Children.Add(_Editor);
            BindingWidthPeoperty(_Editor, "MainImage");
            BindingHeightPeoperty(_Editor, "MainImage");
            // RunCompleted is subscribed only between Loaded and Unloaded, so a control removed
            // from the tree stops reacting to runs.
            Loaded += ToolResultControl_Loaded;
            Unloaded += ToolResultControl_Unloaded;
        }

        private void ToolResultControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ImageList.Clear();
            Tool.RunCompleted -= _tool_RunCompleted;
        }

        private void _tool_RunCompleted(object sender, EventArgs e)
        {
            // The tool's origin is converted to image coordinates before it seeds the overlay.
            var originPoint = Tool.RealWorldTOriginalImg(Tool.OriginX, Tool.OriginY);
            _calibCheckerboardControl.Init(originPoint.X, originPoint.Y, 20, 20,Tool.Rotation, Tool.DestinationRectangle);
            // The image list is rebuilt before the result info because UpdateResultInfo reads the
            // selected entry to decide whether the input rectangle shows.
            UpdateResultImage();
            UpdateResultInfo();
        }

        private void ToolResultControl_Loaded(object sender, RoutedEventArgs e)
        {
            Tool.RunCompleted += _tool_RunCompleted;
            // Loading draws the overlay and points from the tool's current state without waiting
            // for a run, but the image list stays empty until the next run because unloading
            // cleared it.
            var originPoint = Tool.RealWorldTOriginalImg(Tool.OriginX, Tool.OriginY);
            _calibCheckerboardControl.Init(originPoint.X, originPoint.Y, 20, 20, Tool.Rotation, Tool.DestinationRectangle);
            UpdateResultInfo();
        }

        public override void UpdateResultImage()
        {
            // The previous selection is saved so it can be restored after the rebuild.
            var ind = ImageListbox.SelectedIndex;
            ImageList.Clear();
            if (Tool.InputImage != null)
            {
                ImageList.Add(new ImageInfo()
                {
                    Tag = "InputImage",
                    BitmapSource = Tool.InputImage?.ToBitmapSource()
                });
            }
            if(Tool.CalibrationImage != null)
            {
                ImageList.Add(new ImageInfo()
                {
                    Tag = "CalibrationImage",
                    BitmapSource = Tool.CalibrationImage?.ToBitmapSource()
                });
                UpdateEditor();
            }
            if (Tool.CalibrationResultImage != null)
            {
                ImageList.Add(new ImageInfo()
                {
                    Tag = "CalibrationResultImage",
                    BitmapSource = Tool.CalibrationResultImage?.ToBitmapSource()
                });
            }
            if (Tool.OutputImage != null)
            {
                ImageList.Add(new ImageInfo()
                {
                    Tag = "OutputImage",
                    BitmapSource = Tool.OutputImage?.ToBitmapSource()
                });
            }
            // The saved index is restored only if the new list is long enough, and no prior
            // selection (-1) becomes the first entry; for example, index 3 with only two images
            // left is not restored.
            if (ImageList.Count > ind)
            {
                if (ind == -1) ind = 0;
                ImageListbox.SelectedIndex = ind;
            }
        }

        public void UpdateEditor()
        {
            if (Tool.CalibrationImage != null && _Editor != null)
            {
                _Editor.ImageHeight = Tool.CalibrationImage.Height;
                _Editor.ImageWidth = Tool.CalibrationImage.Width;
            }
        }

        public void UpdateCalibrationResultImageImage()
        {
            if (Tool.CalibrationResultImage == null)
                return;

            // With fewer than three entries the result image is appended here, so the lookup below
            // finds it and replaces it where it stands.
            if(ImageList.Count < 3)
            {
                ImageList.Add(new ImageInfo()
                {
                    Tag = "CalibrationResultImage",
                    BitmapSource = Tool.CalibrationResultImage?.ToBitmapSource()
                });
            }

            var ind = ImageListbox.SelectedIndex;
            var calImage = ImageList.FirstOrDefault(i => string.Equals(i.Tag, "CalibrationResultImage"));
            if (calImage != null)
            {
                var calIndex = ImageList.IndexOf(calImage);
                ImageList.RemoveAt(calIndex);
                ImageList.Insert(calIndex, new ImageInfo()
                {
                    Tag = "CalibrationResultImage",
                    BitmapSource = Tool.CalibrationResultImage?.ToBitmapSource()
                });
            }
            else
            {
                // Reached when three or more entries exist but none carries the result tag;
                // position 2 places it after the input and calibration images when both are
                // present.
                ImageList.Insert(2, new ImageInfo()
                {
                    Tag = "CalibrationResultImage",
                    BitmapSource = Tool.CalibrationResultImage?.ToBitmapSource()
                });
            }
            
            // The second entry is selected whatever the saved index was.
            ImageListbox.SelectedIndex = 1;
            UpdateEditor();
            UpdateResultInfo();
            // Puts back the orthogonal line that UpdateCalibrationImage removes from the editor.
            _Editor.AddControl(_calibCheckerboardControl.OrthLine);
            _Editor.ReDraw();
            _calibCheckerboardControl.InputRectangle.Visibility = Visibility.Collapsed;
        }

        public void UpdateCalibrationImage()
        {
            if (Tool.CalibrationImage == null)
                return;

            // With fewer than two entries the calibration image is appended, then replaced in
            // place by the lookup below.
            if (ImageList.Count < 2)
            {
                ImageList.Add(new ImageInfo()
                {
                    Tag = "CalibrationImage",
                    BitmapSource = Tool.CalibrationImage?.ToBitmapSource()
                });
            }

            var ind = ImageListbox.SelectedIndex;

            var calImage = ImageList.FirstOrDefault(i => string.Equals(i.Tag, "CalibrationImage"));
            if (calImage != null)
            {
                var calIndex = ImageList.IndexOf(calImage);
                ImageList.RemoveAt(calIndex);
                ImageList.Insert(calIndex, new ImageInfo()
                {
                    Tag = "CalibrationImage",
                    BitmapSource = Tool.CalibrationImage?.ToBitmapSource()
                });
            }
            else
            {
                // Reached when at least two entries exist but none carries the calibration tag;
                // position 1 puts it after the input image.
                ImageList.Insert(1, new ImageInfo()
                {
                    Tag = "CalibrationImage",
                    BitmapSource = Tool.CalibrationImage?.ToBitmapSource()
                });
            }
             
            
            if (ImageList.Count > ind)
            {
                ImageListbox.SelectedIndex = ind;
            }

            // A new calibration image discards the old overlay: drawn points, results and the
            // orthogonal line are cleared, and the line leaves the editor until a result image
            // arrives.
            _calibCheckerboardControl.Clear();
            _calibCheckerboardControl.ResultS.Clear();
            _calibCheckerboardControl.OrthLine.Clear();
            _Editor.RemoveControl(_calibCheckerboardControl.OrthLine);
        }

        public override void UpdateResultInfo()
        {
            // The overlay is cleared every time, so with no detected points nothing stays drawn.
            _calibCheckerboardControl.Clear();
            if (Tool.Uncalib != null)
            {
                var imageInfo = ImageListbox.SelectedItem as ImageInfo;
                // The input rectangle shows only over the calibration result image, and only when
                // the tool uses a destination rectangle.
                if (imageInfo != null && imageInfo.Tag!=null && imageInfo.Tag.Equals("CalibrationResultImage"))
                {
                    _calibCheckerboardControl.InputRectangle.Visibility = Tool.IsDestinationRectangle ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    _calibCheckerboardControl.InputRectangle.Visibility = Visibility.Collapsed;
                }
                
                var origin = Tool.RealWorldTOriginalImg( Tool.OriginX, Tool.OriginY);
                _calibCheckerboardControl.UpdateResult(Tool.Uncalib, origin.X,origin.Y);
            }
        }

        private void ImageListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if(lb != null)
            {
                var info = lb.SelectedItem as ImageInfo;

                if (info != null)
                {
                    if(info.Tag != null)
                        ImageSelectionChanged?.Invoke(info.Tag);
                }
            }
        }
    }
}
