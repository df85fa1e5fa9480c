/*
 * Makes each row of a tool block tree both a drag source and a drop target. A press on a pin
 * starts a Link drag, and a press on a tool marks it ready to move and starts a Move drag; both
 * carry the row's TreeItem under "TreeItemModel". While a drag passes over other rows, the enter,
 * over and leave handlers read IsReadyToMoveTool on the dragged item to choose between a
 * type-checked link and a move, and show or hide the move indicator line. Context menus and inline
 * editing forward moves, pin additions, renames and links to the ToolBlockControl held in
 * NameText.Tag.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using BraviLio.Studio.View;
using BraviLio.Tool;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Common.WPF.Core.Theme;


namespace BraviLio.Studio
{
    /// <summary>
    /// TreeViewItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeViewItemControl : UserControl
    {
        public TreeViewItemControl()
        {
            this.InitializeComponent();
            this.Loaded += TreeViewItemControl_Loaded;
            this.Unloaded += TreeViewItemControl_Unloaded;
        }

        private void TreeViewItemControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= TreeViewItemControl_Loaded;
        }

        void TreeViewItemControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The type menus are filled on Loaded rather than in the constructor because
            // DataContext is only set once the row is bound to its item.
            var model = this.DataContext as TreeItem;
            if (model != null)
            {
                this.sysMenu.ItemsSource = model.SystemTypes;
                this.basaltMenu.ItemsSource = model.BasaltTypes;
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            Trace.WriteLine("OnDragEnter");
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                // Only drags started by OnMouseDown carry "TreeItemModel"; other drags fall
                // through and are simply marked handled.
                TreeItem model = e.Data.GetData("TreeItemModel") as TreeItem;
                if (model != null)
                {
                    TreeItem tar = element.DataContext as TreeItem;
                    if (tar != null)
                    {
                        // The flag set in OnMouseDown decides the mode: pins are checked for
                        // linkability, while tools always report Move.
                        if (!model.IsReadyToMoveTool)
                        {
                            if (IsAbleToLink(model, tar))
                                e.Effects = DragDropEffects.Link;
                            else
                                e.Effects = DragDropEffects.None;
                        }
                        else
                        {
                            // Hovering over the dragged tool itself shows no indicator.
                            if (model == tar)
                                return;
                            // The line is drawn on the target when both rows are tools or input
                            // lists; when the target is a pin, the line goes on its parent if that
                            // parent is a tool or input list.
                            if (!tar.IsChildPin && IsInputListOrTool(tar) && IsInputListOrTool(model))
                            {
                                // 输入列表或者tool时，样式显示输入.
                                tar.ShowMoveToolLine(true);
                            }
                            else if (tar.Parent != null && IsInputListOrTool(tar.Parent))
                            {
                                tar.Parent.ShowMoveToolLine(true);
                            }

                            e.Effects = DragDropEffects.Move;
                        }
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// True for any row that is not a pin list (a tool or a single pin) and for a pin list that
        /// holds inputs; false only for an output pin list.
        /// </summary>
        bool IsInputListOrTool(TreeItem item)
        {
            return !item.IsPinList || (item.IsPinList && item.IsInputNotOutput);
        }

        /// <summary>
        /// Mirrors OnDragEnter but hides the indicator, so enter and leave must pick the same row
        /// (target or parent) for the line to be cleared.
        /// </summary>
        protected override void OnDragLeave(DragEventArgs e)
        {
            base.OnDragLeave(e);
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                TreeItem model = e.Data.GetData("TreeItemModel") as TreeItem;
                if (model != null)
                {
                    TreeItem tar = element.DataContext as TreeItem;
                    if (tar != null)
                    {
                        if (!model.IsReadyToMoveTool)
                        {
                            if (IsAbleToLink(model, tar))
                                e.Effects = DragDropEffects.Link;
                            else
                                e.Effects = DragDropEffects.None;
                        }
                        else
                        {
                            if (!tar.IsChildPin && IsInputListOrTool(tar) && IsInputListOrTool(model))
                            {
                                // 输入列表或者tool时，样式显示输入.
                                tar.ShowMoveToolLine(false);
                            }
                            else if (tar.Parent != null && IsInputListOrTool(tar.Parent))
                            {
                                tar.Parent.ShowMoveToolLine(false);
                            }
                            e.Effects = DragDropEffects.Move;
                        }
                    }
                }
            }
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            Trace.WriteLine("overrideOnDrop");
            // A drop that lands on a text element reports no effect.
            if (e.OriginalSource is TextBlock)
            {
                // 不处理拖拽移动输入参数.
                e.Effects = DragDropEffects.None;
            }

            // Stores a rectangle half the height of this row in the drag data, keyed "Rectangle",
            // for whoever handles the drop.
            var view = e.Source as TreeViewItemControl;
            if (view != null)
            {
                Rectangle rectangle = new Rectangle();
                rectangle.Width = view.ActualWidth;
                rectangle.Height = view.ActualHeight / 2;
                e.Data.SetData("Rectangle", rectangle);
            }
        }

        /// <summary>
        /// Repeats the OnDragEnter decision on every move so the effect and indicator follow the
        /// pointer as it crosses rows.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            Trace.WriteLine("OnDragOver");
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                TreeItem model = e.Data.GetData("TreeItemModel") as TreeItem;
                if (model != null)
                {
                    TreeItem tar = element.DataContext as TreeItem;
                    if (tar != null)
                    {
                        if (!model.IsReadyToMoveTool)
                        {
                            if (IsAbleToLink(model, tar))
                                e.Effects = DragDropEffects.Link;
                            else
                                e.Effects = DragDropEffects.None;
                        }
                        else
                        {
                            if (!tar.IsChildPin && IsInputListOrTool(tar) && IsInputListOrTool(model))
                            {
                                // 输入列表或者tool时，样式显示输入.
                                tar.ShowMoveToolLine(true);
                            }
                            else if (tar.Parent != null && IsInputListOrTool(tar.Parent))
                            {
                                tar.Parent.ShowMoveToolLine(true);
                            }

                            e.Effects = DragDropEffects.Move;
                        }
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// 拖动到此控件上，执行拖放操作
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // A right press is ignored so the context menu can open without starting a drag.
            if (e.MouseDevice.RightButton == MouseButtonState.Pressed)
                return;

            Trace.WriteLine("OnMouseDown");
            base.OnMouseDown(e);
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                TreeItem item = element.DataContext as TreeItem;
                if (item != null)
                {
                    DataObject data = new DataObject();
                    data.SetData("TreeItemModel", item);
                    data.SetData("Object", this);

                    // Individual pins (child and not a list) start a Link drag; tools (neither
                    // child nor list) start a Move drag; pin list rows start no drag at all.
                    if (item.IsChildPin && !item.IsPinList)
                    {
                        // Link操作.
                        DragDrop.DoDragDrop(this, data, DragDropEffects.Link);
                    }
                    else if (!item.IsChildPin && !item.IsPinList)
                    {
                        // 表明是Tool操作(Tool项仅可移动).
                        item.IsReadyToMoveTool = true;
                        DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// 判断是否可以Link
        /// </summary>
        /// <param name="oldItem">原始值</param>
        /// <param name="newItem">目对象</param>
        bool IsAbleToLink(TreeItem oldItem, TreeItem newItem)
        {
            bool isAble = false;

            // A null target always yields false.
            if (newItem != null)
                if (oldItem.IsOutput && newItem.IsInputNotOutput && newItem.Childern.Count == 0 && oldItem.Parent != newItem.Parent && !oldItem.IsPinList && !newItem.IsPinList)
                {
                    if (oldItem.PinType == newItem.PinType
                        || oldItem.PinType.IsAssignableTo(newItem.PinType)
                        || newItem.PinType.IsAssignableFrom(oldItem.PinType))
                        isAble = true;
                }
            return isAble;
        }

        /// <summary>
        /// 向下移动节点.
        /// </summary>
        private void MenuItem_MoveDown_Click(object sender, RoutedEventArgs e)
        {
            // NameText.Tag holds the owning ToolBlockControl; when it is missing the menu does
            // nothing.
            if (sender is MenuItem)
            {
                ToolBlockControl tool_Block_Control = NameText.Tag as ToolBlockControl;
                if (tool_Block_Control != null)
                {
                    var model = (sender as FrameworkElement).DataContext as TreeItem;
                    if (model != null)
                    {
                        tool_Block_Control.MoveTreeViewItemDown(model);
                    }
                }

            }
        }

        /// <summary>
        /// 向上移动节点.
        /// </summary>
        private void MenuItem_MoveUpClick(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                ToolBlockControl tool_Block_Control = NameText.Tag as ToolBlockControl;
                if (tool_Block_Control != null)
                {
                    var model = (sender as FrameworkElement).DataContext as TreeItem;
                    if (model != null)
                    {
                        tool_Block_Control.MoveTreeViewItemUp(model);
                    }
                }

            }
        }

        /// <summary>
        /// 添加输入列表输入参数.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock)
            {
                ToolBlockControl tool_Block_Control = NameText.Tag as ToolBlockControl;
                if (tool_Block_Control != null)
                {
                    // The clicked TextBlock's Tag carries the pin type to add; the row's pin list
                    // decides whether an input or an output pin is added.
                    Type type = (sender as TextBlock).Tag as Type; // 参数类型
                    if (type != null)
                    {
                        var model = this.DataContext as TreeItem;
                        if (model != null)
                        {
                            // A click on any row that is not a pin list is ignored.
                            if (model.IsPinList && model.IsInputNotOutput)
                            {
                                tool_Block_Control.AddInputPin(type, true);
                            }
                            else if (model.IsPinList && model.IsOutput)
                            {
                                tool_Block_Control.AddOutputPin(type, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选择类型
        /// </summary>
        private void SelectTypeMenu_MoveUpClick(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                var toolBlockControl = NameText.Tag as ToolBlockControl;
                if (toolBlockControl != null)
                {
                    var treeItem = this.DataContext as TreeItem;
                    if (treeItem != null)
                    {
                        SelectTypeWindow window = new SelectTypeWindow();
                        // The dialog reports its choice through this callback as it closes; a null
                        // type means nothing was chosen, and only pin list rows accept a new pin.
                        window.OnWindowClosing = type =>
                        {
                            if (type == null || !treeItem.IsPinList)
                                return;

                            if (treeItem.IsInputNotOutput)
                                toolBlockControl.AddInputPin(type, true);
                            else if (treeItem.IsOutput)
                                toolBlockControl.AddOutputPin(type, true);
                        };

                        // Setting the owner keeps the modal dialog in front of the editor window,
                        // and ShowDialog blocks until it is closed.
                        window.Owner = Window.GetWindow(this);
                        window.ShowDialog();
                    }
                }
            }
        }

        private void EditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The visibility check keeps a rename that Enter has already committed (and collapsed)
            // from running a second time when the box then loses focus.
            if (EditTextBox.Visibility == Visibility.Visible)
            {
                ToolBlockControl tool_Block_Control = NameText.Tag as ToolBlockControl;
                if (tool_Block_Control != null)
                {
                    var treeItem = this.DataContext as TreeItem;
                    if (treeItem != null)
                    {
                        TextBox tb = sender as TextBox;
                        if (tb != null)
                        {
                            NameText.Visibility = Visibility.Visible;
                            EditTextBox.Visibility = Visibility.Collapsed;

                            // An unchanged name ends editing without calling the tool block.
                            if (string.Equals(NameText.Text, EditTextBox.Text))
                                return;

                            // An empty name is refused: the old text is restored and a message for
                            // a tool or a pin is shown.
                            if (string.IsNullOrEmpty(tb.Text))
                            {
                                tb.Text = NameText.Text;
                                if (!treeItem.IsChildPin)
                                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_ErrorMsg1"));

                                else
                                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg1"));

                                return;
                            }

                            // Tools are renamed by their Index and pins by their item; when the
                            // tool block rejects the name, its return value of false restores the
                            // old text.
                            if (!treeItem.IsChildPin)
                            {
                                if (!tool_Block_Control.EditToolName(treeItem.Index, tb.Text))
                                    tb.Text = NameText.Text;
                            }
                            else
                            {
                                if (!tool_Block_Control.EditPinName(treeItem, tb.Text))
                                    tb.Text = NameText.Text;

                            }

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Starts inline renaming by swapping the label for the edit box, then focuses it and
        /// selects all text so typing replaces the old name.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem && NameText.Tag is ToolBlockControl && this.DataContext is TreeItem)
            {
                EditTextBox.Visibility = Visibility.Visible;
                NameText.Visibility = Visibility.Collapsed;

                EditTextBox.Focus();
                EditTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Commits a rename on Enter with the same steps as the lost-focus path: restore and warn
        /// on empty input, and revert on rejection.
        /// </summary>
        private void EditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ToolBlockControl tool_Block_Control = NameText.Tag as ToolBlockControl;
                if (tool_Block_Control != null)
                {
                    var treeItem = this.DataContext as TreeItem;
                    if (treeItem != null)
                    {
                        TextBox tb = sender as TextBox;
                        if (tb != null)
                        {
                            NameText.Visibility = Visibility.Visible;
                            EditTextBox.Visibility = Visibility.Collapsed;

                            // Comparing with the label text skips the tool block call when nothing
                            // changed.
                            if (string.Equals(NameText.Text, EditTextBox.Text))
                                return;

                            if (string.IsNullOrEmpty(tb.Text))
                            {
                                tb.Text = NameText.Text;
                                if (!treeItem.IsChildPin)
                                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_ErrorMsg1"));
                                else
                                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg1"));

                                return;
                            }

                            if (!treeItem.IsChildPin)
                            {
                                if (!tool_Block_Control.EditToolName(treeItem.Index, tb.Text))
                                    tb.Text = NameText.Text;
                            }
                            else
                            {
                                if (!tool_Block_Control.EditPinName(treeItem, tb.Text))
                                    tb.Text = NameText.Text;

                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Links this row to the pin held in the clicked entry's Tag.
        /// </summary>
        private void LinkTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock)
            {
                var toolBlockControl = NameText.Tag as ToolBlockControl;
                if (toolBlockControl != null)
                {
                    var oldInputItem = this.DataContext as TreeItem;
                    if (oldInputItem != null)
                    {
                        var inputItem = (sender as TextBlock).Tag as TreeItem;
                        if (inputItem != null)
                        {
                            // The arguments are ordered so that the output side is always passed
                            // first, whichever of the two rows opened the menu.
                            if (oldInputItem.IsOutput)
                            {
                                toolBlockControl.OnLinkItemMenuOnClick(oldInputItem, inputItem);
                            }
                            else
                            {
                                toolBlockControl.OnLinkItemMenuOnClick(inputItem, oldInputItem);
                            }
                        }
                    }
                }

            }
        }
    }
}
