/*
 * Editor view for a MathExpressionTool. It lists the tool's input pins from a TreeItem row and
 * hosts a result display. It binds the result-type combo and the template text to a
 * MathExpressionToolViewModel. The first Loaded event subscribes to RunCompleted and builds the
 * type buttons of the add-pin popup. Unloaded unsubscribes and switches to a reload handler that
 * only resubscribes. After a successful run, input values are copied from the tool into the row by
 * position. Adding an input goes through a name dialog, which updates both the row and the tool.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Common.WPF.Resources.Control;
using BraviLio.Core;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Utils;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// MathExpressionToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class MathExpressionToolControl : BaseToolView
    {
        MathExpressionTool _tool = null;

        /// <summary>
        /// Row whose InputPins collection is the list source. The add, delete and refresh code all
        /// act on it.
        /// </summary>
        TreeItem? _viewModel = null;

        MathExpressionToolViewModel? _toolViewModel = null;

        MathExpressionToolResultInfoControl _resultInfoControl = null;

        /// <summary>
        /// True only when a row was passed in. It decides whether the first pin is preselected on
        /// load.
        /// </summary>
        bool _enableEditPin = false;

        public MathExpressionToolControl(MathExpressionTool tool, TreeItem? model) : base(tool)
        {
            InitializeComponent();
            _tool = tool;

            // A supplied row allows pin editing. Without one, a standalone root is built from the
            // tool's own pins, and add/delete start disabled.
            if (model != null)
            {
                _viewModel = model;
                InputListView.ItemsSource = _viewModel.InputPins;
                _enableEditPin = true;
            }
            else
            {
                TreeItem? root = new TreeItem(false, true)
                {
                    TextName = tool.Name,
                    Childern = new ObservableCollection<TreeItem>()
                };

                AddPin(root, tool);

                _viewModel = root;
                InputListView.ItemsSource = _viewModel.InputPins;

                InputAddBtn.IsEnabled = false;
                InputDeleteBtn.IsEnabled = false;
            }

            // Result display control. It subscribes to RunCompleted itself while it is loaded.
            _resultInfoControl = new MathExpressionToolResultInfoControl(_tool);
            ResultInfoGrid.Children.Add(_resultInfoControl);

            _toolViewModel = new MathExpressionToolViewModel(tool, _viewModel);

            this.Loaded += StringTemplateToolControl_Loaded;
            this.Unloaded += MathExpressionToolControl_Unloaded;

            ResultTypeCombo.DataContext = _toolViewModel;
            TemplateTxt.DataContext = _toolViewModel;
        }

        /// <summary>
        /// Detaching the first Loaded handler stops the type buttons from being added again on a
        /// later load. Removing before adding keeps exactly one reload subscription across repeated
        /// unload cycles.
        /// </summary>
        private void MathExpressionToolControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _tool.RunCompleted -= _tool_RunCompleted;
            this.Loaded -= StringTemplateToolControl_Loaded;
            this.Loaded -= MathExpressionToolControl_Reloaded;
            this.Loaded += MathExpressionToolControl_Reloaded;
        }

        private void MathExpressionToolControl_Reloaded(object sender, RoutedEventArgs e)
        {
            // Remove-then-add keeps _tool_RunCompleted registered once, even if the handler was
            // still attached.
            _tool.RunCompleted -= _tool_RunCompleted;
            _tool.RunCompleted += _tool_RunCompleted;
        }

        /// <summary>
        /// Mirrors each tool pin as a child TreeItem that is also placed in the matching InputPins
        /// or OutputPins list. Index is the pin's position in that list, so the first input gets 0.
        /// PinType falls back to object when PropertyHolder gives no type.
        /// </summary>
        private void AddPin(TreeItem item, ITool tool)
        {
            foreach (var pin in tool.InputPins)
            {
                TreeItem ins = new TreeItem(true, false)
                {
                    TextName = pin.Name,
                    Path = pin.Path,
                    IsInputNotOutput = true,
                    Parent = item,
                    PinType = new PropertyHolder(tool, pin.Path).PropertyType ?? typeof(object)
                };

                item.Childern.Add(ins);
                item.InputPins.Add(ins);
                ins.Index = item.InputPins.Count - 1;
            }

            foreach (var pin in tool.OutputPins)
            {
                TreeItem ins = new TreeItem(true, false)
                {
                    TextName = pin.Name,
                    Path = pin.Path,
                    IsInputNotOutput = false,
                    Parent = item,
                    PinType = new PropertyHolder(tool, pin.Path).PropertyType ?? typeof(object)
                };

                item.Childern.Add(ins);
                item.OutputPins.Add(ins);
                ins.Index = item.OutputPins.Count - 1;

                // Output pins of a StringTemplateTool cannot be deleted from the tree.
                if (tool is StringTemplateTool)
                {
                    ins.EnableDelete = false;
                }
            }
        }

        private void StringTemplateToolControl_Loaded(object sender, RoutedEventArgs e)
        {
            ShowMenuBarControlSaveButton();
            _tool.RunCompleted += _tool_RunCompleted;

            // Each type button carries its CLR type in Tag, and Button_Click reads it to create an
            // input of that type.
            List<SystemType> types = new List<SystemType>();
            types.Add(new SystemType(typeof(bool)));
            types.Add(new SystemType(typeof(int)));
            types.Add(new SystemType(typeof(long)));
            types.Add(new SystemType(typeof(float)));
            types.Add(new SystemType(typeof(double)));

            foreach (var type in types)
            {
                Button btn = new Button();
                btn.Content = type.Description;
                btn.Tag = type.Type;
                btn.Click += Button_Click;
                AddPinPanel.Children.Add(btn);
            }

            // The first pin is selected only when editing is enabled. Existing values are shown
            // whenever there are pins.
            if (InputListView.Items.Count > 0)
            {
                if (_enableEditPin)
                {
                    InputListView.SelectedIndex = 0;
                    InputDeleteBtn.IsEnabled = true;
                }
                UpdateInputPinsValue();
            }
            else
            {
                InputDeleteBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// A failed run shows the tool's status message. A successful run refreshes the input
        /// values and hides the error panel.
        /// </summary>
        private void _tool_RunCompleted(object sender, EventArgs e)
        {
            if (_tool.RunStatus.Result != RunResult.Success)
            {
                ErrorSP.Visibility = Visibility.Visible;
                ErrorTB.Text = _tool.RunStatus.Message;
            }
            else
            {
                UpdateInputPinsValue();
                ErrorSP.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Tool pin i is written to row pin i, so both lists must stay in the same order and the
        /// row must hold at least as many pins. A null value leaves the shown value unchanged.
        /// </summary>
        private void UpdateInputPinsValue()
        {
            //更新input 值
            for (int i = 0; i < _tool.InputPins.Count; i++)
            {
                var value = _tool.GetValueForFakeProperty(_tool.InputPins[i].Path);
                if (value != null)
                {
                    this._viewModel.InputPins[i].PinValue = value;
                }
            }
        }

        #region 新增和删除 Pin 点

        /// <summary>
        /// The clicked type button finds the popup by name. The popup's PlacementTarget is the
        /// button that opened it, and a Tag of "InPut" there means an input is added. The popup
        /// closes once a type has been read, even if no input was added.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button? currentBtn = sender as Button;
            if (currentBtn != null)
            {
                Popup? popup = currentBtn.FindName("AddPopup") as Popup;
                if (popup != null)
                {
                    Button? rootBtn = popup.PlacementTarget as Button;
                    if (rootBtn != null)
                    {
                        Type? t = currentBtn.Tag as Type;
                        if (t != null)
                        {
                            if (String.Equals(rootBtn.Tag.ToString(), "InPut"))
                            {
                                AddInPut(t);
                            }

                            popup.IsOpen = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the add, the last list item, which is the new pin, is selected and delete is
        /// enabled.
        /// </summary>
        private void AddInPut(Type type)
        {
            AddInPut(_tool, _viewModel, type, name =>
            {
                InputListView.SelectedIndex = InputListView.Items.Count - 1;
                InputDeleteBtn.IsEnabled = true;
            });
        }

        /// <summary>
        /// 输入名称后在行与工具上新增该类型的输入；added 得到新输入的名称（StringTemplateTool 的设置也由此新增参数）
        /// </summary>
        internal static void AddInPut(FakePropertyTool tool, TreeItem? row, Type type, Action<string> added)
        {
            // The dialog is prefilled with the row's unique name for "Input". Without a row, the
            // name starts as null.
            var ins = new TreeItem(true, true)
            {
                PinType = type
            };

            ins.TextName = row?.GetInputUniqueName("Input");
            var window = new AddToolBlockPinWindow(ins.TextName);

            // An invalid name, or one already used by a tool input, shows a message and returns
            // before Close, so the dialog stays open. On success the row is updated through its
            // command, then the tool gets the input, then the callback runs.
            window.EditPinNameAction = (name) =>
            {
                if (!TextUtil.CheckIfStringIsValid(name))
                {
                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                    return;
                }

                if (tool.InputPins.Any(pin => pin.Name == name))
                {
                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                    return;
                }

                ins.TextName = name;
                window.Close();

                row?.AddInPutPropertyCommand?.Execute(ins);
                tool.AddInput(ins.TextName ?? "Input", type);
                added(ins.TextName);
            };

            window.ShowDialog();
        }


        #endregion

        /// <summary>
        /// Display updates come from the RunCompleted handlers, not from this method.
        /// </summary>
        public async override void RunAsync()
        {
            await _tool.RunAsync();
        }

        private void RemoveProperty_Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn)
            {
                // Acts only on a selected TreeItem and only when the button's Tag is "InPut". Only
                // Yes deletes; No and Cancel change nothing.
                if (InputListView.SelectedItem is TreeItem tree && String.Equals(btn.Tag.ToString(), "InPut"))
                {
                    var result = MessageBox.Show(LanguageManage.GetString("StringTemplate_Delete_Message"), LanguageManage.GetString("StringTemplate_Delete_Title"), MessageBoxButton.YesNoCancel);
                    if (result.Equals(MessageBoxResult.Yes))
                    {
                        // The deletion goes only through the row's DeleteCommand. Delete stays
                        // disabled until a new selection re-enables it in
                        // InputListView_SelectionChanged.
                        _viewModel?.DeleteCommand?.Execute(tree);
                        InputDeleteBtn.IsEnabled = false;
                    }
                }
            }
        }

        private void AddProperty_Button_Click(object sender, RoutedEventArgs e)
        {
            AddPopup.IsOpen = true;
            // Records which button opened the popup. Button_Click reads it to decide where the new
            // pin goes.
            AddPopup.PlacementTarget = (Button)sender;
        }

        private void InputListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListView listView)
            {
                if (listView.SelectedItem is TreeItem)
                {
                    InputDeleteBtn.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// ValidateMathExpression returns a success flag and a sequence of messages. On failure,
        /// each message goes on its own line in the error panel and the fail icon shows. On
        /// success, the panel hides and the success icon shows.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var result = _tool.ValidateMathExpression();
            var isSuccess = result.Item1;
            var message = result.Item2;
            if (!isSuccess)
            {
                var sb = new StringBuilder();
                foreach (var msg in message)
                {
                    sb.AppendLine(msg);
                }
                ErrorSP.Visibility = Visibility.Visible;
                ErrorTB.Text = sb.ToString();
                FailIcon.Visibility = Visibility.Visible;
                SuccessIcon.Visibility = Visibility.Collapsed;
                return;
            }

            ErrorSP.Visibility = Visibility.Collapsed;
            FailIcon.Visibility = Visibility.Collapsed;
            SuccessIcon.Visibility = Visibility.Visible;
        }

        private void ResultTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // When a Type is chosen, the selection is set back to the view model's ResultTypes
                // entry at ResultTypeIndex. The combo therefore shows what that index holds.
                if (comboBox.SelectedItem is Type t)
                {
                    ResultTypeCombo.SelectedItem = _toolViewModel.ResultTypes[_toolViewModel.ResultTypeIndex];
                }
            }
        }
    }
}
