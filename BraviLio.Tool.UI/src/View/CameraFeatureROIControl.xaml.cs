/*
 * Edits a rectangular region of interest given by unsigned X, Y, W and H, keeping the numeric
 * fields and a draggable rectangle on a preview image in step. Button commands and typed text
 * change the view model, then push the single changed coordinate to the rectangle through
 * updateControl. Dragging the rectangle raises DataChanged, which copies all four values back.
 * ViewModel must be assigned before Previewer, since setting Previewer immediately builds the
 * editor from the view model's current rectangle. The Set button asks the view model to apply the
 * region.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Core;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraFeatureRoiControl.xaml 的互動邏輯
    /// </summary>
    public partial class CameraFeatureROIControl : UserControl
    {
        CameraFeatureROIViewModel _viewModel;
        public event EventHandler<AEC_ROI_Data> ValueChangedEventHandler;

        /// <summary>
        /// Preview control that hosts the rectangle editor. It is null until Previewer is set, and
        /// updateControl does nothing while it is null.
        /// </summary>
        private CameraComponentPreviewControl _Previewer;

        public CameraFeatureROIViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                DataContext = _viewModel;

                // Value must not be null. These bindings connect the view model's add and subtract
                // commands to the handlers below, which step the coordinate named by the command
                // parameter.
                CommandBindings.Add(new CommandBinding(_viewModel.AddCommand, AddCommandHandler));
                CommandBindings.Add(new CommandBinding(_viewModel.SubCommand, SubCommandHandler));
            }
        }
        public CameraComponentPreviewControl Previewer
        {
            get { return _Previewer; }
            set 
            {
                _Previewer = value;
                // Because the editor is built here, the assigned preview control must not be null
                // and the view model must already be set.
                InitROIEditor();
            }
        }

        public CameraFeatureROIControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Seeds the editor with the view model's rectangle and subscribes UpdateUIData so drags
        /// flow back into the view model. It also gives the view model a reference to the preview
        /// control.
        /// </summary>
        public void InitROIEditor()
        {
            Previewer.InitEditor(new Rect2d(_viewModel.X,_viewModel.Y, _viewModel.W, _viewModel.H));
            Components.RectangleControl_4Points rectControl = Previewer.RectControl;
            rectControl.DataChanged += UpdateUIData;

            // The rectangle is shown only when an image with positive width and height is loaded
            // and the region is enabled. With no Editor, the null-conditional comparisons evaluate
            // to false, so the rectangle stays hidden.
            if (Previewer.Editor?.ImageWidth > 0 && Previewer.Editor?.ImageHeight > 0)
                Previewer.RectControl.Hidden = !_viewModel.Enabled;
            else
                Previewer.RectControl.Hidden = true;

            _viewModel.PreviewerControl = Previewer;
        }

        /// <summary>
        /// Rejects only zero, and it is used in two ways. On X + 1 it refuses the step when X is
        /// uint.MaxValue, because the sum would wrap to 0. On X itself, before subtracting, it
        /// refuses the step at 0. Together these keep X and Y inside the unsigned range.
        /// </summary>
        private bool isValid(uint v)
        {
            return v == 0 ? false : true;
        }
        /// <summary>
        /// Width and height must be at least 1.
        /// </summary>
        private bool isValid_WH(uint v)
        {
            return v < 1 ? false : true;
        }

        /// <summary>
        /// Copies one coordinate, chosen by the parameter name, from the view model to the preview
        /// rectangle. Other names are ignored.
        /// </summary>
        private void updateControl(object param)
        {
            if(_Previewer !=null && param is string)
            {
                switch (param as string)
                {
                    case "X":
                        _Previewer.RectControl.TopLeftX = _viewModel.X;
                        break;
                    case "Y":
                        _Previewer.RectControl.TopLeftY = _viewModel.Y;
                        break;
                    case "W":
                        _Previewer.RectControl.RectWidth =_viewModel.W;
                        break;
                    case "H":
                        _Previewer.RectControl.RectHeight = _viewModel.H;
                        break;
                }
            }
        }

        private void AddCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                string param = e.Parameter as string;
                if (param != null)
                    switch (param)
                    {
                        case "X":
                            {
                                if (isValid(_viewModel.X + 1))
                                {
                                    uint value = ++_viewModel.X;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                        case "Y":
                            {
                                if (isValid(_viewModel.Y + 1))
                                {
                                    uint value = ++_viewModel.Y;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                        case "W":
                            {
                                if (isValid_WH(_viewModel.W + 1))
                                {
                                    uint value = ++_viewModel.W;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                        case "H":
                            {
                                if (isValid_WH(_viewModel.H + 1))
                                {
                                    uint value = ++_viewModel.H;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                    }
            }
        }

        private void SubCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                string param = e.Parameter as string;
                if (param != null)
                    switch (param)
                    {
                        case "X":
                            {
                                if (isValid(_viewModel.X ))
                                {
                                    uint value = --_viewModel.X;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                        case "Y":
                            {
                                if (isValid(_viewModel.Y ))
                                {
                                    uint value = --_viewModel.Y;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                        case "W":
                            {
                                // The check is made on the decremented value: W = 5 gives 4 and
                                // steps, while W = 1 gives 0 and stays.
                                if (isValid_WH(_viewModel.W - 1))
                                {
                                    uint value = --_viewModel.W;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                        case "H":
                            {
                                if (isValid_WH(_viewModel.H - 1))
                                {
                                    uint value = --_viewModel.H;
                                    updateControl(e.Parameter);
                                }
                                break;
                            }
                    }
            }
        }

        /// <summary>
        /// Applies text typed into one of the AddOrSubTextBoxControl boxes when focus leaves its
        /// TextBox. Other senders and sources are ignored.
        /// </summary>
        private void AddOrSubTextBoxControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            //只处理TextBox中的内容
            if (e.OriginalSource.GetType() != typeof(TextBox))
                return;

            //获取基本UI
            var ui = sender as AddOrSubTextBoxControl;
            string valueString = string.Empty;
            if (ui == null)
            {
                return;
            }
            var tbox = e.OriginalSource as TextBox;
            if (tbox != null)
                valueString = tbox.Text;

            //文本框中输入无效时，直接恢复
            if (tbox != null && !NumberValidationRule.IsValidNumber(ui.TextType, valueString))
            {
                valueString = ui.Text;  //把文本框中内容还原成旧书
                tbox.Text = valueString;
                return;
            }

            //精确值有变化时，则设置到相机
            if (!object.Equals(valueString, ui.Text) && _viewModel != null)
            {
                uint value=0;
                string param = ui.CommandParameter;
                switch (param)
                {
                    case "X":
                        {
                           value = uint.Parse( valueString);
                            _viewModel.X = value;
                            updateControl(ui.CommandParameter);
                        }
                        break;
                    case "Y":
                        {
                            value = uint.Parse(valueString);
                            _viewModel.Y = value;
                            updateControl(ui.CommandParameter);
                        }
                        break;
                    case "W":
                        {
                            value = uint.Parse(valueString);
                            if (isValid_WH(value))
                            {
                                _viewModel.W = value;
                                updateControl(ui.CommandParameter);
                            }
                            else
                                _viewModel.W = _viewModel.W;
                        }
                        break;
                    case "H":
                        {
                            value = uint.Parse(valueString);
                            if (isValid_WH(value))
                            {
                                _viewModel.H = value;
                                updateControl(ui.CommandParameter);
                            }
                            else
                                _viewModel.H = _viewModel.H;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handler for the rectangle's DataChanged event. It overwrites all four view model values
        /// with the rectangle's top-left corner and size, each cast to uint.
        /// </summary>
        private void UpdateUIData()
        {
            _viewModel.X = (uint)Previewer.RectControl.TopLeftX;
            _viewModel.Y = (uint)Previewer.RectControl.TopLeftY;
            _viewModel.W = (uint)Previewer.RectControl.RectWidth;
            _viewModel.H = (uint)Previewer.RectControl.RectHeight;
        }

        private void BtnSet_Click(object sender, RoutedEventArgs e)
        {
            // Applies the current region through the view model's SetRoi.
            _viewModel.SetRoi();
        }
    }
}
