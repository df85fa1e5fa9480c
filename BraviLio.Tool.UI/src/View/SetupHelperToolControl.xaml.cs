/*
 * Shows a depth-based setup helper tool and keeps its view model in step with the tool's results.
 * The constructor builds the view model from the tool, makes it the DataContext, wires the view
 * model's add and subtract commands to local handlers and subscribes to the tool's RunCompleted
 * event. Each completed run copies the rendered depth image and the two center depth values into
 * the view model. The width and height coefficients change in 0.1 steps from the commands or by
 * typing, are held to the range 0.1 to 1 and are rounded to two decimals. GetResultView returns
 * the output image and rebuilds the input thumbnail list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Core;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// SetupHelperToolControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetupHelperToolControl : BaseToolView
    {
        private SetupHelperToolViewModel _ViewModel;
        private SetupHelperTool _Tool;
        /// <summary>
        /// InitializeComponent must run first so that named elements such as TopContent exist
        /// before the load handler uses them; the routed commands exposed by the view model are
        /// handled here in the view, not in the view model.
        /// </summary>
        public SetupHelperToolControl(SetupHelperTool depthTool) : base(depthTool)
        {
            InitializeComponent();
            _Tool = depthTool;
            _ViewModel = new SetupHelperToolViewModel(_Tool);
            _Tool.RunCompleted += Tool_RunCompleted;
            this.DataContext = _ViewModel;
            this.CommandBindings.Add(new CommandBinding(_ViewModel.AddCommand, AddCommandHandler));
            this.CommandBindings.Add(new CommandBinding(_ViewModel.SubCommand, SubCommandHandler));

            this.Loaded += ToolControl_Loaded;
            this.Unloaded += ToolControl_Unloaded;
        }

        private void ToolControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so TopContent is collapsed only on the first load and
            // not again when the control is reloaded.
            TopContent.Visibility = Visibility.Collapsed;

            this.Loaded -= ToolControl_Loaded;
        }

        private void ToolControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void Tool_RunCompleted(object sender, EventArgs e)
        {
            // The depth image is replaced only on a successful run with a non-empty output, but
            // the center depths are copied whatever the result.
            if (_Tool.RunStatus.Result == BraviLio.Core.RunResult.Success)
            {
                // A null OutputImage makes this expression null, which is not equal to false, so
                // null and empty images are both skipped.
                if (_Tool?.OutputImage?.Empty() == false)
                {
                    _ViewModel.DepthRenderImage = _Tool.OutputImage?.ToBitmapSource(); ;
                }
            }

            _ViewModel.CenterDepth = _Tool.CenterDepth;
            _ViewModel.CenterPlaneDepth = _Tool.CenterPlaneDepth;
            Log.LogShow("SetupHelperTool RunTime:" + _Tool?.RunStatus.RunTime);
        }

        public override void ContinueRun()
        {
        }

        public override async void RunAsync()
        {
            // RunAsync does nothing until the view model has been created; it logs only when the
            // run left a non-empty output image.
            if (_ViewModel == null) return;
            await _Tool.RunAsync();

            if (_Tool?.OutputImage?.Empty() == false)
                Log.LogShow("ImageConvertTool Run Success");

            return;
        }
        public override void Stop()
        {
        }
        private void BindingHeightPeoperty(FrameworkElement target, string sourceName)
        {
            // IsAsync fetches the source value off the UI thread, so the target size can lag one
            // layout pass behind the named element.
            Binding myBinding = new Binding();
            myBinding.ElementName = sourceName;
            myBinding.Path = new PropertyPath("ActualHeight");
            myBinding.IsAsync = true;

            target.SetBinding(HeightProperty, myBinding);
        }
        private void BindingWidthPeoperty(FrameworkElement target, string sourceName)
        {
            Binding myBinding = new Binding();
            myBinding.ElementName = sourceName;
            myBinding.Path = new PropertyPath("ActualWidth");
            myBinding.IsAsync = true;

            target.SetBinding(WidthProperty, myBinding);
        }
        private void UpdateResultImage()
        {
            // The list is cleared first, so a missing or empty input image leaves no thumbnail at
            // all.
            _ViewModel.ImageList.Clear();

            if (_Tool.InputImage != null && _Tool.InputImage.Empty() == false)
            {
                _ = _Tool.InputImage?.ToBitmapSource();

                _ViewModel.ImageList.Add(new ImageInfo()
                {
                    Tag = "1",
                    BitmapSource = _Tool.InputImage?.ToBitmapSource(),
                });
            }
        }
        /// <summary>
        /// Both bounds are inclusive; the coefficient handlers use this check to reject any step or
        /// typed value outside 0.1 to 1.
        /// </summary>
        private bool isValid(double value)
        {
            if (value >= 0.1 && value <= 1)
                return true;

            return false;
        }
        private void AddCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is string arg)
            {
                switch (arg)
                {
                    case "wcoef":
                        // A step that would leave the range is ignored and the value stays as it
                        // was; rounding to two decimals removes float drift from repeated 0.1f
                        // steps, so 0.5 becomes exactly 0.6.
                        if(isValid(_ViewModel.WCoef + 0.1f))
                            _ViewModel.WCoef = Convert.ToSingle(Math.Round(Convert.ToDouble(_ViewModel.WCoef + 0.1f), 2));
                        break;
                    case "hcoef":
                        if (isValid(_ViewModel.HCoef + 0.1f))
                            _ViewModel.HCoef = Convert.ToSingle(Math.Round(Convert.ToDouble(_ViewModel.HCoef + 0.1f),2));
                        break;
                }
            }
        }
        private void SubCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is string arg)
            {
                switch (arg)
                {
                    case "wcoef":
                        // Mirrors the add handler: 0.5 becomes 0.4, and a step that would take the
                        // value below 0.1 is ignored; parameters other than "wcoef" and "hcoef"
                        // are ignored.
                        if (isValid(_ViewModel.WCoef - 0.1f))
                            _ViewModel.WCoef = Convert.ToSingle(Math.Round(Convert.ToDouble(_ViewModel.WCoef - 0.1f),2));
                        break;
                    case "hcoef":
                        if (isValid(_ViewModel.HCoef - 0.1f))
                            _ViewModel.HCoef = Convert.ToSingle(Math.Round(Convert.ToDouble(_ViewModel.HCoef - 0.1f),2));
                        break;
                }
            }
        }

       
        public override System.Collections.Generic.List<ResultImage> GetResultView()
        {
            System.Collections.Generic.List<ResultImage> resultImages = new System.Collections.Generic.List<ResultImage>();

            // The center depths are refreshed only when an output image exists, but the thumbnail
            // list is rebuilt in either case.
            if (_Tool.OutputImage != null)
            {
                resultImages.Add(new ResultImage(_Tool.OutputImage, null, "SetupHelperTool.OutputImage"));

                _ViewModel.CenterDepth = _Tool.CenterDepth;
                _ViewModel.CenterPlaneDepth = _Tool.CenterPlaneDepth;
            }
            UpdateResultImage();

            return resultImages;
        }


        private void Thumbnail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void AddOrSubTextBoxControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The exact type comparison means focus lost by a TextBox subclass or any other
            // element is ignored.
            if (e.OriginalSource.GetType() != typeof(TextBox)) return;

            var control = sender as AddOrSubTextBoxControl;

            string newvalue = string.Empty;

            if(control == null) return;

            TextBox findTextBox = e.OriginalSource as TextBox;

            if(findTextBox != null) newvalue = findTextBox.Text;

            // 숫자가 아니면 텍스트 원상복구후 종료.
            if (findTextBox != null && !NumberValidationRule.IsValidNumber(control.TextType, newvalue))
            {
                newvalue = control.Text;
                findTextBox.Text = newvalue;
                return;
            }

            // This is a plain string comparison, so "0.50" against "0.5" counts as a change and is
            // parsed again.
            if (Equals(newvalue, control.Text) == false)
            {
                var st = double.Parse(newvalue);

                switch (control.CommandParameter)
                {
                    // Unlike the step commands, an out-of-range typed value resets the coefficient
                    // to 0.5 instead of keeping it; typing 0.456 stores 0.46 and typing 1.5 stores
                    // 0.5.
                    case "wcoef":
                        if(isValid(st))
                            _ViewModel.WCoef = Convert.ToSingle(Math.Round(st,2));
                        else
                            _ViewModel.WCoef = (float)0.5;
                        break;
                    case "hcoef":
                        if (isValid(st))
                            _ViewModel.HCoef = Convert.ToSingle(Math.Round(st,2));
                        else
                            _ViewModel.HCoef = (float)0.5;
                        break;
                }
            }
        }
    }
}
