/*
 * Drives the HDR panel's two unsigned parameters, Para_0 and Para_1, through add and subtract
 * commands and through direct typing in AddOrSubTextBoxControl boxes. Each path checks the
 * candidate value against the 0 to 2 range and writes it to the view model. It then raises
 * ValueChangedEventHandler carrying both parameters together. The command handlers are wired only
 * once a view model is assigned, because the bindings are built from that view model's AddCommand
 * and SubCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraFeatureHdrControl.xaml 的互動邏輯
    /// </summary>
    public partial class CameraFeatureHdrControl : UserControl
    {
        CameraFeatureHdrViewModel _viewModel;

        public event EventHandler<List<uint>> ValueChangedEventHandler;

        public CameraFeatureHdrViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                DataContext = _viewModel;

                // Value must not be null. The bindings route AddCommand and SubCommand executions
                // to the handlers below. Those handlers read the _viewModel field, so they act on
                // whichever view model is current.
                CommandBindings.Add(new CommandBinding(_viewModel.AddCommand, AddCommandHandler));
                CommandBindings.Add(new CommandBinding(_viewModel.SubCommand, SubCommandHandler));
            }
        }

        public CameraFeatureHdrControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Accepts 0, 1 and 2 only. Because the argument is unsigned, going below zero shows up as
        /// a large number: 0 - 1 wraps to uint.MaxValue in an unchecked context and fails the upper
        /// bound. This is how subtracting at 0 is refused.
        /// </summary>
        private bool isValid(uint v)
        {
            return (v < 0 || v > 2) ? false : true;
        }

        /// <summary>
        /// Raises the event with the view model's FeatureInfo as sender and a two-item list, Para_0
        /// then Para_1. Subscribers therefore always receive the full pair, whichever parameter
        /// changed. Nothing is sent when there is no view model or FeatureInfo.
        /// </summary>
        private void setValueToDevice(uint value,int index)
        {
            if (_viewModel != null && _viewModel.FeatureInfo != null)
            {
                ValueChangedEventHandler?.Invoke(_viewModel?.FeatureInfo, new List<uint>() { _viewModel.Para_0, _viewModel.Para_1 });
            }
        }

        private void AddCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                // The command parameter names which property to step. Any other string, or a
                // non-string parameter, does nothing.
                string param = e.Parameter as string;
                if (param != null)
                    switch (param)
                    {
                        case "Para_0":
                            {
                                // The candidate is checked before incrementing. At 2 the step is
                                // refused and nothing is sent; at 1 the value becomes 2 and the
                                // pair is sent.
                                if (isValid(_viewModel.Para_0 + 1))
                                {
                                    uint value = ++_viewModel.Para_0;
                                    setValueToDevice(value,0);
                                }
                                break;
                            }
                        case "Para_1":
                            {
                                if (isValid(_viewModel.Para_1 + 1))
                                {
                                    uint value = ++_viewModel.Para_1;
                                    setValueToDevice(value,1);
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
                        case "Para_0":
                            {
                                // At 0 the candidate wraps to uint.MaxValue and is rejected, so
                                // the value never drops below zero.
                                if (isValid(_viewModel.Para_0 - 1))
                                {
                                    uint value = --_viewModel.Para_0;
                                    setValueToDevice(value,0);
                                }
                                break;
                            }
                        case "Para_1":
                            {
                                if (isValid(_viewModel.Para_1 - 1))
                                {
                                    uint value = --_viewModel.Para_1;
                                    setValueToDevice(value,1);
                                }
                                break;
                            }
                    }
            }
        }

        /// <summary>
        /// Commits typed text when a box loses focus. The sender must be an AddOrSubTextBoxControl
        /// and the source its inner TextBox; anything else is ignored.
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
                uint value;
                string param = ui.CommandParameter;
                switch (param)
                {
                    case "Para_0":
                        {
                            value = uint.Parse(valueString);
                            // A parsed value above 2 is dropped silently: the view model keeps its
                            // old value and no event is raised.
                            if (isValid(value))
                            {
                                _viewModel.Para_0 = value;
                                setValueToDevice(_viewModel.Para_0,0);
                            }
                        }
                        break;
                    case "Para_1":
                        {
                            value = uint.Parse(valueString);
                            if (isValid(value))
                            {
                                _viewModel.Para_1 = value;
                                setValueToDevice(_viewModel.Para_1,1);
                            }
                        }
                        break;
                }
            }
        }
    }
}
