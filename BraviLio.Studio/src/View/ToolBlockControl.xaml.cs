/*
 * The page of one tool-block tab. It shows the page view model's tree (Inputs head, one item per
 * tool with its pins, Outputs head) through TreeViewItemControl rows, and draws one LinkLine per
 * ToolConnection over the tree. Toolbox entries dropped on the tree are added through their
 * ToolCommand at the index after the row they land on; a tool row dragged onto another row moves
 * there, and a pin dragged onto a linkable pin is linked. The rows call back into this control to
 * move, rename, link and add block pins. The tree items' own commands arrive as messages (add
 * pins, delete, remove link, refresh). Run, continuous run and stop go through the page view
 * model; after each run of the block the selected tool's result and the 3D view are refreshed.
 * Double-clicking a nested tool block asks the main window to open it as a tab; double-clicking
 * another tool opens its settings window, and the Inputs or Outputs head the block's own script
 * (ToolSettings).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using BraviLio.Common.WPF.Core.Handler;
using BraviLio.Core;
using BraviLio.Studio.ViewModel;
using BraviLio.Tool;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Utils;
using Global = BraviLio.Common.WPF.Core.Global;

namespace BraviLio.Studio.View
{
    /// <summary>
    /// ToolBlockControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBlockControl : UserControl
    {
        private readonly ToolPageViewModel _viewModel;
        private readonly ToolBlock _toolBlock;

        /// <summary>
        /// 3D 结果视图；页面中有 Tool3D 时显示.
        /// </summary>
        private ViewPort3DManager _viewPort3DManager;

        /// <summary>
        /// The tree item of this block in the parent page; null for the root page.
        /// </summary>
        public TreeItem ParentToolBlockItem { get; set; }

        /// <summary>
        /// The page of the nested block opened last from this page.
        /// </summary>
        public ToolPageViewModel ChildToolPage { get; set; }

        private readonly IMessageCallback _treeViewCallback;

        private bool _isLinkLineDrawPending;

        public ToolBlockControl(ToolPageViewModel page, ToolBlock toolBlock)
        {
            InitializeComponent();
            _viewModel = page;
            _toolBlock = toolBlock;
            this.DataContext = _viewModel;
            ToolTreeView.ItemsSource = _viewModel.TreeItemlist;

            _viewModel.OnUpdateToolAction += RefreshLinkLine;
            _toolBlock.RunCompleted += ToolBlock_RunCompleted;

            // The tree items raise their commands through the global message handler.
            _treeViewCallback = new MessageCallback(OnTreeViewMessage);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.RefreshTreeView, _treeViewCallback);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.AddTreeViewPin, _treeViewCallback);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.DeleteTreeViewPin, _treeViewCallback);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.RemoveTreeViewPinLink, _treeViewCallback);

            Loaded += (s, e) => RefreshLinkLine();
        }

        #region 运行

        private void RunButton_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.IsInContinueRun)
                return;
            _viewModel.Run();
        }

        private async void ContinueRunButton_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.IsInContinueRun)
                return;
            RunButton.IsEnabled = false;
            ContinueRunButton.IsEnabled = false;
            StopButton.IsEnabled = true;
            await _viewModel.ContinueRun();
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Stop();
            RunButton.IsEnabled = true;
            ContinueRunButton.IsEnabled = true;
            StopButton.IsEnabled = false;
        }

        /// <summary>
        /// RunCompleted may come from a worker thread, so the view is refreshed on the dispatcher.
        /// </summary>
        private void ToolBlock_RunCompleted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateResult();
                if (_viewModel.Contain3DTool())
                {
                    if (_viewPort3DManager == null)
                    {
                        _viewPort3DManager = new ViewPort3DManager(_toolBlock);
                        _viewPort3DManager.SetViewPortGrid(Viewport3D);
                        Viewport3D.EffectsManager = _viewPort3DManager.ToolPage3DViewModel.EffectsManager;
                        GridModel.Geometry = CreateGrid();
                    }
                    _viewPort3DManager.UpdateGeometry();
                    _viewPort3DManager.ShowViewPortGridContent();
                }
            }));
        }

        /// <summary>
        /// A 200 x 200 grid in the XY plane, one line every 10 units.
        /// </summary>
        private static HelixToolkit.SharpDX.Core.LineGeometry3D CreateGrid()
        {
            var builder = new HelixToolkit.SharpDX.Core.LineBuilder();
            for (int i = -10; i <= 10; i++)
            {
                builder.AddLine(new SharpDX.Vector3(i * 10, -100, 0), new SharpDX.Vector3(i * 10, 100, 0));
                builder.AddLine(new SharpDX.Vector3(-100, i * 10, 0), new SharpDX.Vector3(100, i * 10, 0));
            }
            return builder.ToLineGeometry3D();
        }

        #endregion 运行

        #region 结果显示

        /// <summary>
        /// 选中的工具；其结果显示在右侧.
        /// </summary>
        private ITool _selectedTool;

        private void ToolTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = e.NewValue as TreeItem;
            if (item == null)
                return;

            // A pin selects the tool it belongs to.
            if (item.IsChildPin && item.Parent != null)
                item = item.Parent;

            ITool tool = GetTool(item);
            if (tool == null || tool == _toolBlock || tool == _selectedTool)
                return;

            _selectedTool = tool;
            bool is3D = tool is Tool3D;
            ViewPortGrid.Visibility = is3D ? Visibility.Visible : Visibility.Collapsed;
            ShowResult(tool);
        }

        /// <summary>
        /// Puts the result view of the tool into ResultGrid (ToolBlockControl.Result.cs).
        /// </summary>
        partial void ShowResult(ITool tool);

        /// <summary>
        /// Redraws the shown result after a run (ToolBlockControl.Result.cs).
        /// </summary>
        partial void UpdateResult();

        #endregion 结果显示

        #region 子 ToolBlock

        private void ToolTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = ToolTreeView.SelectedItem as TreeItem;
            if (item == null || item.IsChildPin)
                return;

            // A nested block's row opens its tab; the block's own Inputs and Outputs heads open
            // its script, any other tool row its settings window.
            ITool tool = GetTool(item);
            if (tool is ToolBlock toolBlock && !item.IsPinList)
            {
                Global.var.MessageHandler?.SendMessage(eMessageID.OpenOrSaveAboutToolBlockTabPage, new Tuple<TreeItem, ToolBlock>(item, toolBlock));
                e.Handled = true;
            }
            else if (tool != null && BraviLio.Tool.UI.View.ToolSettings.ShowWindow(tool, item, Window.GetWindow(this)))
            {
                // The settings may have changed the tool's pins.
                _viewModel.InitLinkableList();
                RefreshLinkLine();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Releases what this control registered; the page view model is cleared by the main
        /// window.
        /// </summary>
        public void OnToolBlockClosed()
        {
            Global.var.MessageHandler?.RemoveRegister(_treeViewCallback);
            _viewModel.OnUpdateToolAction -= RefreshLinkLine;
            _toolBlock.RunCompleted -= ToolBlock_RunCompleted;
            ClearLinkLine();
            _viewPort3DManager?.Dispose();
            _viewPort3DManager = null;
        }

        #endregion 子 ToolBlock

        #region 工具与引脚的编辑

        /// <summary>
        /// The tool behind a tree item: the block itself for its Inputs and Outputs heads, the tool
        /// at Index for a tool row.
        /// </summary>
        private ITool GetTool(TreeItem item)
        {
            if (item == null)
                return null;
            if (item.IsPinList)
                return _toolBlock;
            if (item.Index >= 0 && item.Index < _toolBlock.Tools.Count)
                return _toolBlock.Tools[item.Index];
            return null;
        }

        /// <summary>
        /// The tool a pin item belongs to.
        /// </summary>
        private ITool GetPinTool(TreeItem pin)
        {
            return pin?.Parent == null ? null : GetTool(pin.Parent);
        }

        private bool IsInputsHead(TreeItem item)
        {
            return item != null && item == _viewModel.TreeItemlist.FirstOrDefault();
        }

        /// <summary>
        /// True when the item is a row of this page (a head, a tool or one of their pins).
        /// </summary>
        private bool IsOwnItem(TreeItem item)
        {
            return item != null && (_viewModel.TreeItemlist.Contains(item) || (item.Parent != null && _viewModel.TreeItemlist.Contains(item.Parent)));
        }

        public void MoveTreeViewItemUp(TreeItem model)
        {
            if (!model.IsChildPin && !model.IsPinList)
            {
                int index = model.Index;
                if (index <= 0 || index >= _toolBlock.Tools.Count)
                    return;
                _toolBlock.MoveTool(index, index - 1);
                _viewModel.TreeItemlist.Move(index + 1, index);
                _viewModel.ReSortItemList();
            }
            else if (model.Parent != null && model.Parent.IsPinList)
            {
                MovePin(IsInputsHead(model.Parent) ? _toolBlock.InputPins : _toolBlock.OutputPins, model.Path, -1);
                _viewModel.MoveToolBlockPinUp(IsInputsHead(model.Parent), model.Path);
            }
            else if (model.Parent != null)
            {
                ITool tool = GetPinTool(model);
                if (tool != null)
                    MovePin(model.IsInputNotOutput ? tool.InputPins : tool.OutputPins, model.Path, -1);
                model.MoveItemUp();
            }
            RefreshLinkLine();
        }

        public void MoveTreeViewItemDown(TreeItem model)
        {
            if (!model.IsChildPin && !model.IsPinList)
            {
                int index = model.Index;
                if (index < 0 || index >= _toolBlock.Tools.Count - 1)
                    return;
                _toolBlock.MoveTool(index, index + 1);
                _viewModel.TreeItemlist.Move(index + 1, index + 2);
                _viewModel.ReSortItemList();
            }
            else if (model.Parent != null && model.Parent.IsPinList)
            {
                MovePin(IsInputsHead(model.Parent) ? _toolBlock.InputPins : _toolBlock.OutputPins, model.Path, 1);
                _viewModel.MoveToolBlockPinDown(IsInputsHead(model.Parent), model.Path);
            }
            else if (model.Parent != null)
            {
                ITool tool = GetPinTool(model);
                if (tool != null)
                    MovePin(model.IsInputNotOutput ? tool.InputPins : tool.OutputPins, model.Path, 1);
                model.MoveItemDown();
            }
            RefreshLinkLine();
        }

        /// <summary>
        /// Moves the pin with this path one place up (-1) or down (1) in the tool's pin list.
        /// </summary>
        private static void MovePin(List<ToolPin> pins, string path, int step)
        {
            int index = pins.FindIndex(p => string.Equals(p.Path, path));
            int target = index + step;
            if (index < 0 || target < 0 || target >= pins.Count)
                return;
            ToolPin pin = pins[index];
            pins.RemoveAt(index);
            pins.Insert(target, pin);
        }

        /// <summary>
        /// Moves the tool of the dragged row to the place after the target row.
        /// </summary>
        private void MoveTool(TreeItem model, TreeItem target)
        {
            int oldIndex = model.Index;
            int newIndex = GetInsertIndex(target);
            if (newIndex > oldIndex)
                newIndex--;
            if (oldIndex < 0 || oldIndex >= _toolBlock.Tools.Count || newIndex == oldIndex)
                return;
            newIndex = Math.Max(0, Math.Min(newIndex, _toolBlock.Tools.Count - 1));
            _toolBlock.MoveTool(oldIndex, newIndex);
            _viewModel.TreeItemlist.Move(oldIndex + 1, newIndex + 1);
            _viewModel.ReSortItemList();
            RefreshLinkLine();
        }

        /// <summary>
        /// Adds a block input of the type to this page and, for a nested block, to its item in the
        /// parent page.
        /// </summary>
        public void AddInputPin(Type type, bool isAbleToEditName) => AddPin(type, isAbleToEditName, true);

        /// <summary>
        /// Output counterpart of AddInputPin.
        /// </summary>
        public void AddOutputPin(Type type, bool isAbleToEditName) => AddPin(type, isAbleToEditName, false);

        private void AddPin(Type type, bool isAbleToEditName, bool isInput)
        {
            string name = GetUniquePinName(type);
            TreeItem item = new TreeItem(isChildPin: true, isFakePropTool: false)
            {
                TextName = name,
                PinType = type,
                IsAbleToEditName = isAbleToEditName
            };
            if (isInput)
                _viewModel.AddToolBlockInput(type, item);
            else
                _viewModel.AddToolBlockOutput(type, item);
            if ((isInput ? _toolBlock.InputPins : _toolBlock.OutputPins).Any(pin => pin.Name == name))
            {
                var command = isInput ? ParentToolBlockItem?.AddInPutPropertyCommand : ParentToolBlockItem?.AddOutPutPropertyCommand;
                command?.Execute(new TreeItem(isChildPin: true, isFakePropTool: false)
                {
                    TextName = name,
                    Path = name,
                    PinType = type
                });
            }
            RefreshLinkLine();
        }

        /// <summary>
        /// Block inputs and outputs share one property store, so the name is unique over both.
        /// </summary>
        private string GetUniquePinName(Type type)
        {
            return TextUtil.NextUniqueName(type.Name, name => _toolBlock.InputPins.Any(pin => pin.Name == name) || _toolBlock.OutputPins.Any(pin => pin.Name == name));
        }

        public bool EditToolName(int index, string name)
        {
            if (!_viewModel.EditToolName(index, name))
                return false;
            if (_toolBlock.Tools[index] is ToolBlock toolBlock)
            {
                Global.var.MessageHandler?.SendMessage(eMessageID.RenameTabPage, toolBlock);
            }
            return true;
        }

        public bool EditPinName(TreeItem item, string name)
        {
            if (item?.Parent == null)
                return false;

            bool result;
            if (item.Parent.IsPinList)
            {
                bool isInput = IsInputsHead(item.Parent);
                result = isInput ? _viewModel.EditToolBlockInputPinName(item.Path, name) : _viewModel.EditToolBlockOutputPinName(item.Path, name);
                if (result)
                {
                    var parentPin = ParentToolBlockItem?.Childern.FirstOrDefault(pin => string.Equals(pin.Path, item.Path) && pin.IsInputNotOutput == isInput);
                    if (parentPin != null)
                        parentPin.TextName = name;
                }
            }
            else
            {
                ITool tool = GetPinTool(item);
                int index = item.Parent.Index;
                result = item.IsInputNotOutput ? _viewModel.EditInputPinName(index, item.Path, name) : _viewModel.EditOutputPinName(index, item.Path, name);
                if (result && tool is ToolBlock && ChildToolPage?.ToolBlock == tool)
                {
                    if (item.IsInputNotOutput)
                        ChildToolPage.EditInputPinNameInChildPage(item.Path, name);
                    else
                        ChildToolPage.EditOutputPinNameInChildPage(item.Path, name);
                }
            }

            if (result)
                item.TextName = name;
            return result;
        }

        #endregion 工具与引脚的编辑

        #region 连线

        /// <summary>
        /// Links an output (a tool output or a block input) to an input (a tool input or a block
        /// output). An input takes one source, so an earlier link into it is replaced.
        /// </summary>
        public void OnLinkItemMenuOnClick(TreeItem output, TreeItem input)
        {
            ITool source = GetPinTool(output);
            ITool destination = GetPinTool(input);
            if (source == null || destination == null)
                return;

            _viewModel.RemoveConnection(destination, input.Path);
            _viewModel.AddConnection(new ToolConnection(source, output.Path, destination, input.Path));
            Log.LogShow($"Link {source.Name}.{output.Path} -> {destination.Name}.{input.Path}");
            RefreshLinkLine();
        }

        public void ClearLinkLine()
        {
            LinkCanvas.Children.Clear();
        }

        /// <summary>
        /// Asks for one redraw of the link lines once layout has settled.
        /// </summary>
        private void RefreshLinkLine()
        {
            if (_isLinkLineDrawPending)
                return;
            _isLinkLineDrawPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                _isLinkLineDrawPending = false;
                DrawLinkLine();
            }));
        }

        private void ToolTreeView_LayoutChanged(object sender, RoutedEventArgs e)
        {
            RefreshLinkLine();
        }

        /// <summary>
        /// Draws one LinkLine per connection whose two pin rows are shown: from the right end of
        /// the source row out to a lane, along it and back to the destination row. Each pin's
        /// HasInput/HasOutput follows the connections.
        /// </summary>
        private void DrawLinkLine()
        {
            ClearLinkLine();

            List<TreeItem> pins = _viewModel.TreeItemlist.SelectMany(item => item.Childern).Where(pin => pin.IsChildPin).ToList();
            foreach (var pin in pins)
            {
                ITool tool = GetPinTool(pin);
                pin.HasInput = _toolBlock.ToolConnections.Any(c => c.Destination == tool && string.Equals(c.DestinationPath, pin.Path));
                pin.HasOutput = _toolBlock.ToolConnections.Any(c => c.Source == tool && string.Equals(c.SourcePath, pin.Path));
            }

            double right = LinkCanvas.ActualWidth - 8;
            int lane = 0;
            foreach (var connection in _toolBlock.ToolConnections)
            {
                TreeItem sourcePin = pins.FirstOrDefault(pin => GetPinTool(pin) == connection.Source && string.Equals(pin.Path, connection.SourcePath) && pin.IsOutput);
                TreeItem destinationPin = pins.FirstOrDefault(pin => GetPinTool(pin) == connection.Destination && string.Equals(pin.Path, connection.DestinationPath) && pin.IsInputNotOutput);
                Point? start = GetPinPoint(sourcePin);
                Point? end = GetPinPoint(destinationPin);
                if (start == null || end == null)
                    continue;

                double x = right - 6 * (lane++ % 10);
                LinkLine line = new LinkLine
                {
                    DataPoints = new PointCollection
                    {
                        new Point(x - 24, start.Value.Y),
                        new Point(x, start.Value.Y),
                        new Point(x, end.Value.Y),
                        new Point(x - 24, end.Value.Y)
                    }
                };
                LinkCanvas.Children.Add(line);
            }
        }

        /// <summary>
        /// The middle of the pin's row in canvas coordinates, or null when the row is not shown.
        /// </summary>
        private Point? GetPinPoint(TreeItem pin)
        {
            if (pin?.Parent == null)
                return null;
            var parent = ToolTreeView.ItemContainerGenerator.ContainerFromItem(pin.Parent) as TreeViewItem;
            if (parent == null || !parent.IsExpanded)
                return null;
            var row = parent.ItemContainerGenerator.ContainerFromItem(pin) as TreeViewItem;
            if (row == null || !row.IsVisible)
                return null;
            Point point = row.TranslatePoint(new Point(0, row.ActualHeight / 2), LinkCanvas);
            if (point.Y < 0 || point.Y > LinkCanvas.ActualHeight)
                return null;
            return point;
        }

        #endregion 连线

        #region 拖放

        /// <summary>
        /// A drop lands after the row under the pointer: at 0 on the Inputs head, after a tool on a
        /// tool or one of its pins, and at the end on the Outputs head or below the rows.
        /// </summary>
        private int GetInsertIndex(TreeItem target)
        {
            if (target == null)
                return -1;
            if (target.IsChildPin && target.Parent != null)
                target = target.Parent;
            return target.Index + 1;
        }

        private void ToolTreeView_Drop(object sender, DragEventArgs e)
        {
            TreeItem target = (e.OriginalSource as FrameworkElement)?.DataContext as TreeItem;

            if (e.Data.GetData("ToolBoxViewModel") is ToolBoxViewModel toolBoxItem)
            {
                // The toolbox entry's command adds the tool to the current page at InsertIndex.
                toolBoxItem.InsertIndex = GetInsertIndex(target);
                if (toolBoxItem.ToolCommand?.CanExecute(toolBoxItem) == true)
                {
                    toolBoxItem.ToolCommand.Execute(toolBoxItem);
                }
                toolBoxItem.InsertIndex = -1;
                e.Handled = true;
                return;
            }

            if (e.Data.GetData("TreeItemModel") is TreeItem model && IsOwnItem(model))
            {
                if (model.IsReadyToMoveTool)
                {
                    foreach (var item in _viewModel.TreeItemlist)
                    {
                        item.ShowMoveToolLine(false);
                    }
                    model.IsReadyToMoveTool = false;
                    if (target != null && target != model && IsOwnItem(target))
                    {
                        MoveTool(model, target);
                    }
                }
                else if (target != null && model.LinkablePins.Contains(target))
                {
                    if (model.IsOutput)
                        OnLinkItemMenuOnClick(model, target);
                    else
                        OnLinkItemMenuOnClick(target, model);
                }
                e.Handled = true;
            }
        }

        #endregion 拖放

        #region 树项消息

        private void OnTreeViewMessage(int msg, object what)
        {
            TreeItem item = what as TreeItem;
            if (!IsOwnItem(item))
                return;

            if (msg == (int)eMessageID.RefreshTreeView)
            {
                _viewModel.InitLinkableList();
                RefreshLinkLine();
            }
            else if (msg == (int)eMessageID.AddTreeViewPin)
            {
                ITool tool = GetTool(item);
                if (tool == null || item.IsChildPin || item.IsPinList)
                    return;
                AddPinsWindow window = new AddPinsWindow(tool, item);
                window.Owner = Window.GetWindow(this);
                window.ShowDialog();
                _viewModel.InitLinkableList();
                RefreshLinkLine();
            }
            else if (msg == (int)eMessageID.DeleteTreeViewPin)
            {
                DeleteItem(item);
            }
            else if (msg == (int)eMessageID.RemoveTreeViewPinLink)
            {
                ITool tool = GetPinTool(item);
                if (tool != null && item.IsChildPin)
                {
                    _viewModel.RemoveConnection(tool, item.Path);
                    RefreshLinkLine();
                }
            }
        }

        /// <summary>
        /// Deletes a tool row or a pin row together with the links that use it.
        /// </summary>
        private void DeleteItem(TreeItem item)
        {
            if (!item.IsChildPin && !item.IsPinList)
            {
                ITool tool = GetTool(item);
                if (tool == null)
                    return;
                foreach (var connection in _toolBlock.ToolConnections.Where(c => c.Source == tool || c.Destination == tool).ToList())
                {
                    _toolBlock.RemoveConnection(connection);
                }
                if (tool is ToolBlock)
                {
                    Global.var.MessageHandler?.SendMessage(eMessageID.CloseAboutToolBlockTabPage, tool.Identity);
                }
                if (tool == _selectedTool)
                {
                    _selectedTool = null;
                    ResultGrid.Children.Clear();
                }
                _viewModel.RemoveTool(item.Index);
            }
            else if (item.IsChildPin && item.Parent != null)
            {
                ITool tool = GetPinTool(item);
                if (tool == null)
                    return;
                _viewModel.RemoveConnection(tool, item.Path);
                if (item.Parent.IsPinList)
                {
                    bool isInput = IsInputsHead(item.Parent);
                    if (isInput)
                        _viewModel.RemoveToolBlockInput(item.Path);
                    else
                        _viewModel.RemoveToolBlockOutput(item.Path);

                    var parentPin = ParentToolBlockItem?.Childern.FirstOrDefault(pin => string.Equals(pin.Path, item.Path) && pin.IsInputNotOutput == isInput);
                    if (parentPin != null)
                    {
                        if (isInput)
                            ParentToolBlockItem.RemoveInputPin(parentPin.Index);
                        else
                            ParentToolBlockItem.RemoveOutputPin(parentPin.Index);
                    }
                }
                else
                {
                    if (item.IsInputNotOutput)
                    {
                        _viewModel.RemoveInputPin(item.Parent.Index, item.Path);
                        item.Parent.RemoveInputPin(item.Index);
                    }
                    else
                    {
                        _viewModel.RemoveOutPin(item.Parent.Index, item.Path);
                        item.Parent.RemoveOutputPin(item.Index);
                    }
                    _viewModel.InitLinkableList();
                }
            }
            RefreshLinkLine();
        }

        #endregion 树项消息
    }
}
