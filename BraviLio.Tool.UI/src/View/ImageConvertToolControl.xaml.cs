/*
 * Edits an image conversion tool: its conversion, region and resize settings, with a rectangle
 * overlay drawn on the result image. The region is held in three places (the tool's Region, the
 * view model and the overlay control), and two methods keep them in step: UpdateRegionData copies
 * overlay changes into the tool and the view model, while UpdateRegion copies view model values,
 * typed or stepped, into the tool and the overlay. Add and Sub commands step single values by a
 * parameter name, and a lost-focus handler validates and applies typed values. The overlay is
 * visible only while the tool is in Region mode and the first result image is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Core;
using BraviLio.Tool.Common;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.View;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// ImageConvertToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class ImageConvertToolControl : BaseToolView
    {
        private ImageConvertToolViewModel _viewModel;

        private ImageConvertTool _Tool;

        /// <summary>
        /// Owns the rectangle overlay (_RectControl) whose bounds, visibility and values this
        /// control drives.
        /// </summary>
        private ImageConvertToolResultControl _resultControl;

        public ImageConvertToolControl(ImageConvertTool imageConvertTool) : base(imageConvertTool)
        {
            InitializeComponent();

            _Tool = imageConvertTool;
            //结果展示控件
            _viewModel = new ImageConvertToolViewModel(_Tool);
            this.DataContext = _viewModel;
            _resultControl = new ImageConvertToolResultControl(_Tool);
            // Dragging the overlay raises DataChanged, which pushes the new rectangle into the
            // tool and view model; the subscription is removed on Unloaded.
            _resultControl._RectControl.DataChanged += UpdateRegionData;
            this.ImageGrid.Children.Add(_resultControl);
            // Gives the view model a delegate that re-evaluates overlay visibility using the same
            // rule as the constructor-time checks.
            _viewModel.UpdateRegionSelected = UpdateRegionSelectedCallback;

            //增减按钮
            this.CommandBindings.Add(new CommandBinding(_viewModel.AddCommand, AddCommandHandler));
            this.CommandBindings.Add(new CommandBinding(_viewModel.SubCommand, SubCommandHandler));

            //下拉列表
            this.CbxConvertMode.ItemsSource = _viewModel.ConvertModes;
            // The combo boxes list the modes the view model exposes; which item is current is set
            // elsewhere.
            this.CbxRegion.ItemsSource = _viewModel.RegionModes;
            this.CBXResizeMode.ItemsSource = _viewModel.ResizeModes;

            Loaded += ToolControl_Loaded;
            Unloaded += ToolControl_Unloaded;
        }

        /// <summary>
        /// Runs once, on first load: sets overlay visibility, limits the overlay to the input
        /// image's bounds, then refreshes the result image. For example, a 1920 x 1080 input gives
        /// a controllable region of (0, 0, 1920, 1080).
        /// </summary>
        private void ToolControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateRegionSelectedCallback();
            // With no input image or an empty one, the overlay keeps its previous bounds.
            if (_Tool.InputImage != null && !_Tool.InputImage.Empty())
            {
                _resultControl._RectControl.MaxControllableRegion = new Rect2i(0, 0, _Tool.InputImage.Width, _Tool.InputImage.Height);
            }
            _resultControl.UpdateResultImage();
            // Removing the handler makes later Loaded events do nothing here.
            Loaded -= ToolControl_Loaded;
        }

        private void ToolControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _resultControl._RectControl.DataChanged -= UpdateRegionData;
            Unloaded -= ToolControl_Unloaded;
        }


        public override void ContinueRun()
        {

        }

        public override async void RunAsync()
        {
            // Awaits the tool's run so the UI thread is not blocked while it works.
            await this._Tool.RunAsync();
        }

        public override void Stop()
        {
        }
        /// <summary>
        /// Reacts to a change of the shown result image: passes the new index to the result view
        /// model and shows the overlay only in Region mode with index 0 selected, the same rule
        /// UpdateRegionSelectedCallback applies.
        /// </summary>
        private void ImageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //转换业务逻辑所需
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                // Requiring a removed item skips the first selection, made when nothing was
                // selected before; items must be ComboBoxItem objects to pass.
                if (comboBox.SelectedItem is ComboBoxItem item
                    && e.RemovedItems.Count > 0)
                {
                    //设置视图model 
                    if (this._resultControl.DataContext is ImageConvertToolResultViewModel resultViewModel)
                    {
                        resultViewModel.SelectedIndexResultMode = comboBox.SelectedIndex;
                    }
                    if (_Tool.RegionMode == En_RegionMode.Region)
                    {
                        //设置矩形框组件是否显示
                        if (comboBox.SelectedIndex == 0)
                        {
                            this._resultControl._RectControl.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this._resultControl._RectControl.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        this._resultControl._RectControl.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the target's Height to the named element's ActualHeight; IsAsync lets the binding
        /// fetch the value without blocking the UI thread.
        /// </summary>
        private void BindingHeightPeoperty(FrameworkElement target, string sourceName)
        {
            var binding = new Binding();
            binding.ElementName = sourceName;
            binding.Path = new PropertyPath("ActualHeight");
            binding.IsAsync = true;
            target.SetBinding(HeightProperty, binding);
        }

        /// <summary>
        /// Same as the height helper, but binds Width to the named element's ActualWidth.
        /// </summary>
        private void BindingWidthPeoperty(FrameworkElement target, string sourceName)
        {
            var binding = new Binding();
            binding.ElementName = sourceName;
            binding.Path = new PropertyPath("ActualWidth");
            binding.IsAsync = true;
            target.SetBinding(WidthProperty, binding);
        }

        /// <summary>
        /// Steps a value up by its parameter name: overlay values X, Y, W and H by 1, resize size
        /// by 1, resize scale by 0.1, with no upper limit; unknown or missing parameters do
        /// nothing.
        /// </summary>
        private void AddCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            string? parameter = e.Parameter as string;
            if (parameter != null)
            {
                switch (parameter)
                {
                    case "X":
                        {
                            // The compound assignment yields the overlay's new value, so both
                            // sides get it: TopLeftX 10 becomes 11 on the overlay and in the view
                            // model.
                            this._viewModel.TopLeftX = this._resultControl._RectControl.TopLeftX += 1;
                            break;
                        }
                    case "Y":
                        {
                            this._viewModel.TopLeftY = this._resultControl._RectControl.TopLeftY += 1;
                            break;
                        }
                    case "W":
                        {
                            this._viewModel.RectWidth = this._resultControl._RectControl.RectWidth += 1;
                            break;
                        }
                    case "H":
                        {
                            this._viewModel.RectHeight = this._resultControl._RectControl.RectHeight += 1;
                            break;
                        }
                    case "ResizeWidth":
                        {
                            // Resize values live only in the view model, so the overlay is not
                            // touched here.
                            this._viewModel.ResizeWidth += 1;
                            break;
                        }
                    case "ResizeHeight":
                        {
                            this._viewModel.ResizeHeight += 1;
                            break;
                        }
                    case "ResizeScaleX":
                        {
                            this._viewModel.ResizeScaleX += 0.1;
                            break;
                        }
                    case "ResizeScaleY":
                        {
                            this._viewModel.ResizeScaleY += 0.1;
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Mirror of AddCommandHandler stepping down; overlay values are not bounded here, but
        /// resize values never go below zero.
        /// </summary>
        private void SubCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            string? parameter = e.Parameter as string;
            if (parameter != null)
            {
                switch (parameter)
                {
                    case "X":
                        {
                            this._viewModel.TopLeftX = this._resultControl._RectControl.TopLeftX -= 1;
                            break;
                        }
                    case "Y":
                        {
                            this._viewModel.TopLeftY = this._resultControl._RectControl.TopLeftY -= 1;
                            break;
                        }
                    case "W":
                        {
                            this._viewModel.RectWidth = this._resultControl._RectControl.RectWidth -= 1;
                            break;
                        }
                    case "H":
                        {
                            this._viewModel.RectHeight = this._resultControl._RectControl.RectHeight -= 1;
                            break;
                        }
                    case "ResizeWidth":
                        {
                            // A step that would go negative is refused, so ResizeWidth 0 stays 0
                            // rather than becoming -1.
                            if (this._viewModel.ResizeWidth - 1 >= 0)
                            {
                                this._viewModel.ResizeWidth -= 1;
                            }
                            break;
                        }
                    case "ResizeHeight":
                        {
                            if (this._viewModel.ResizeHeight - 1 >= 0)
                            {
                                this._viewModel.ResizeHeight -= 1;
                            }
                            break;
                        }
                    case "ResizeScaleX":
                        {
                            // Example: ResizeScaleX 1.0 steps to 0.9, but 0.05 stays 0.05 because
                            // 0.05 - 0.1 is below zero.
                            if (this._viewModel.ResizeScaleX - 0.1 >= 0)
                            {
                                this._viewModel.ResizeScaleX -= 0.1;
                            }
                            break;
                        }
                    case "ResizeScaleY":
                        {
                            if (this._viewModel.ResizeScaleY - 0.1 >= 0)
                            {
                                this._viewModel.ResizeScaleY -= 0.1;
                            }
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Returns the output image, if any, under a key built from the tool's identity and name,
        /// and also refreshes the overlay's bounds from the current input, whose size may differ
        /// after a run. The list is empty when there is no output image.
        /// </summary>
        public override List<ResultImage> GetResultView()
        {
            List<ResultImage> resultImgList = new List<ResultImage>();
            if (_Tool.OutputImage != null)
            {
                // Example key: identity "a1" and name "Convert" give "a1||Convert.OutputImage".
                resultImgList.Add(new ResultImage(_Tool.OutputImage, null, $"{_Tool.Name}.OutputImage") { Key = $"{_Tool.Identity}||{_Tool.Name}.OutputImage" });
            }
            if (_Tool.InputImage != null && !_Tool.InputImage.Empty())
            {
                _resultControl._RectControl.MaxControllableRegion = new Rect2i(0, 0, _Tool.InputImage.Width, _Tool.InputImage.Height);
            }
            return resultImgList;
        }

        /// <summary>
        /// Handles overlay changes: the tool's region is written from the overlay first, then the
        /// four values are mirrored into the view model so the text boxes match.
        /// </summary>
        private void UpdateRegionData()
        {
            _Tool.Region = new Rect2d(this._resultControl._RectControl.TopLeftX, _resultControl._RectControl.TopLeftY,
                _resultControl._RectControl.RectWidth, _resultControl._RectControl.RectHeight);
            _viewModel.TopLeftX = _resultControl._RectControl.TopLeftX;
            _viewModel.TopLeftY = _resultControl._RectControl.TopLeftY;
            _viewModel.RectWidth = _resultControl._RectControl.RectWidth;
            _viewModel.RectHeight = _resultControl._RectControl.RectHeight;
        }
        /// <summary>
        /// Reverse direction to UpdateRegionData: the view model's four values become the tool's
        /// region and are then written onto the overlay.
        /// </summary>
        private void UpdateRegion()
        {
            _Tool.Region = new Rect2d(this._viewModel.TopLeftX, _viewModel.TopLeftY,
                _viewModel.RectWidth, _viewModel.RectHeight);
            _resultControl._RectControl.TopLeftX = _viewModel.TopLeftX;
            _resultControl._RectControl.TopLeftY = _viewModel.TopLeftY;
            _resultControl._RectControl.RectWidth = _viewModel.RectWidth;
            _resultControl._RectControl.RectHeight = _viewModel.RectHeight;
        }

        private void UpdateRegionSelectedCallback()
        {
            //设置矩形框组件是否显示
            if (_Tool.RegionMode == En_RegionMode.Region && this.CbxResultImage.SelectedIndex == 0)
            {
                this._resultControl._RectControl.Visibility = Visibility.Visible;
            }
            else
            {
                this._resultControl._RectControl.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Applies a typed value when an inner text box of an AddOrSubTextBoxControl loses focus.
        /// Invalid text for the control's TextType is put back to the control's current Text;
        /// changed text is parsed into the view model value named by CommandParameter, resize
        /// values below zero are clamped to 0, and UpdateRegion then pushes the rectangle to the
        /// tool and overlay.
        /// </summary>
        private void AddOrSubTextBoxControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus changes bubble up from the composite control's parts; only an exact TextBox
            // source counts, and subclasses of TextBox are skipped too.
            if (e.OriginalSource.GetType() != typeof(TextBox)) return;

            var control = sender as AddOrSubTextBoxControl;
            var txt = string.Empty;
            if (control == null) return;
            var txtControl = e.OriginalSource as TextBox;
            if (txtControl != null)
                txt = txtControl.Text;
            // Reverting the text means the comparison below sees no change, so an invalid entry
            // writes nothing.
            if (txtControl != null && !NumberValidationRule.IsValidNumber(control.TextType, txt))
            {
                txt = control.Text;
                txtControl.Text = txt;
            }

            // Unchanged text does nothing, so moving focus through a box without editing does not
            // touch the region.
            if (!Equals(txt, control.Text))
            {
                int intValue = 0;
                double doubleValue = 0;
                switch ((string)control.CommandParameter)
                {
                    case "X":
                        _viewModel.TopLeftX = Double.Parse(txt);
                        break;
                    case "Y":
                        _viewModel.TopLeftY = Double.Parse(txt);
                        break;
                    case "W":
                        _viewModel.RectWidth = Double.Parse(txt);
                        break;
                    case "H":
                        _viewModel.RectHeight = Double.Parse(txt);
                        break;
                    case "ResizeWidth":
                        {
                            intValue = Int32.Parse(txt);
                            // Example: typing "-5" for ResizeWidth stores 0.
                            if (intValue < 0) intValue = 0;
                            _viewModel.ResizeWidth = intValue;
                            break;
                        }
                    case "ResizeHeight":
                        {
                            intValue = Int32.Parse(txt);
                            if (intValue < 0) intValue = 0;
                            _viewModel.ResizeHeight = intValue;
                            break;
                        }
                    case "ResizeScaleX":
                        {
                            doubleValue = Double.Parse(txt);
                            // Negative scales are clamped the same way, so "-0.5" becomes 0.
                            if (doubleValue < 0) doubleValue = 0;
                            _viewModel.ResizeScaleX = doubleValue;
                            break;
                        }
                    case "ResizeScaleY":
                        {
                            doubleValue = Double.Parse(txt);
                            if (doubleValue < 0) doubleValue = 0;
                            _viewModel.ResizeScaleY = doubleValue;
                            break;
                        }
                    default:
                        break;
                }

                // Runs for every changed parameter, resize ones included, so the current view
                // model rectangle is written again each time.
                UpdateRegion();
            }

        }

    }
}
