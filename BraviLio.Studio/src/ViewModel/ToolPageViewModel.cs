/*
 * Keeps a tool pipeline and its editor tree in step, editing the ToolBlock first and then the
 * matching tree items. TreeItemlist holds an Inputs head at position 0, one item per tool at
 * position tool index + 1, and an Outputs head last, so every edit made by tool index touches
 * TreeItemlist[index + 1]. After a structural edit, InitLinkableList rebuilds which pins may be
 * wired to which, and OnUpdateToolAction notifies listeners. LoadToolsTreeViewData is expected to
 * run once on an empty tree before the tree-based edits and RefreshRunResult, which rely on that
 * layout. Runs go through ToolBlock.RunAsync either once or in a loop stopped by a
 * CancellationTokenSource, and each pass ends by marking every tool item's success.
 */
using HelixToolkit.Wpf.SharpDX;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Common.WPF.Core.Handler;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Utils;
using MessageBox = System.Windows.MessageBox;

namespace BraviLio.Studio.ViewModel
{
    public class ToolPageViewModel : ObservableObject
    {
        /// <summary>
        /// Kept as a field so Clear can unregister the same callback instance that the constructor
        /// registered.
        /// </summary>
        private readonly IMessageCallback RefreshCallback;
        private ResultImage mainImageResult;
        private ImageSource mainImage;
        public ObservableCollection<ImageSource> ImageList = new ObservableCollection<ImageSource>();
        public ObservableCollection<ResultImageComInfo> ResultList = new ObservableCollection<ResultImageComInfo>();
        public ObservableCollection<ResultImage> ResultImageList = new ObservableCollection<ResultImage>();
        public ObservableCollection<ToolViewModel> ToolList = new ObservableCollection<ToolViewModel>();
        /// <summary>
        /// Position 0 is the Inputs head (Index -1), positions 1..N are the tools (Index = tool
        /// index), and the last position is the Outputs head (Index = tool count). Each head's
        /// children are the block's pins, and each tool item's children are its input pins followed
        /// by its output pins.
        /// </summary>
        public ObservableCollection<TreeItem> TreeItemlist = new ObservableCollection<TreeItem>();

        public ToolPageViewModel(ToolBlock toolBlock)
        {
            ToolBlock = toolBlock;
            // The handler acts only on pin items that belong to this page's tree, so registering
            // every page on the same message is harmless.
            RefreshCallback = new MessageCallback(OnOperatePinsCallback);
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.RegisterMessage(eMessageID.OnOperatePins, RefreshCallback);
        }

        public ToolBlock ToolBlock;

        public Action<ToolConnection> AddToolConnectionAction;
        public Action<bool> OnToolPageRunAction;
        /// <summary>
        /// Created anew by each ContinueRun and cancelled by Cancle, Stop and Clear. The loop
        /// checks it only between passes.
        /// </summary>
        private CancellationTokenSource TokenSource;

        /// <summary>
        /// Holds the RunAsync task of the current continuous pass so Stop can wait for it. Single
        /// runs through Run don't set it.
        /// </summary>
        public Task ToolPageTask;

        public ResultImage MainImageResult
        {
            get => mainImageResult;
            // A null value keeps the previous MainImage, while a result whose Image is null clears
            // it.
            set
            {
                mainImageResult = value;
                if (value != null)
                {
                    MainImage = value.Image?.ToBitmapSource();
                }

                OnPropertyChanged("MainImageResult");
            }
        }


        public ImageSource MainImage
        {
            get => mainImage;
            set
            {
                mainImage = value;
                OnPropertyChanged("MainImage");
            }
        }

        public Action OnUpdateToolAction;
        public Action<ITool> OnRemoveToolAction;

        /// <summary>
        /// Run sets this to true and ContinueRun sets it to false, so it tells which mode was
        /// started last.
        /// </summary>
        public bool IsRunMode;
        public bool IsInContinueRun;

        /// <summary>
        /// As an async void method it can't be awaited. The tool success marks are refreshed only
        /// after RunAsync has finished.
        /// </summary>
        public async void Run()
        {
            Log.LogShow("Tool Run");

            if (ToolBlock == null)
            {
                Log.LogShow("ToolBlocks is null", LogLevel.Error);
                return;
            }
            IsRunMode = true;
            await ToolBlock.RunAsync();

            OnToolPageRunAction?.Invoke(true);
            RefreshRunResult();
        }

        /// <summary>
        /// Repeats RunAsync until TokenSource is cancelled. Each pass waits for the run, pauses 10
        /// ms, then reports and refreshes the marks. The token isn't handed to RunAsync, so
        /// cancelling lets the current pass finish and stops before the next one.
        /// </summary>
        public async Task ContinueRun()
        {
            if (ToolBlock == null)
            {
                Log.LogShow("ToolBlocks is null", LogLevel.Error);
                return;
            }
            IsRunMode = false;

            IsInContinueRun = true;
            // 为ToolPage配置一个cts，创建Task，KillTool时停止ContinueRun时会用到其中的Token(Attion，不是认ContinueRun的cts)
            TokenSource = new CancellationTokenSource();
            var cancellationToken = TokenSource.Token;

            // while循环中ContinueRun被当做独立的Task来执行，互不干扰
            while (!cancellationToken.IsCancellationRequested)
            {
                Log.LogShow("---------------ContinueRunStart----------------", LogLevel.Debug, false);

                // ToolBlock is a public field and is re-read on every pass; if it has become null,
                // the loop ends without logging.
                if (ToolBlock == null)
                    return;
                // 将ContinueRun创建的Task提权为ToolPage级的成员变量
                ToolPageTask = ToolBlock!.RunAsync();
                await ToolPageTask!;
                // Spaces back-to-back passes at least 10 ms apart.
                await Task.Delay(10);

                OnToolPageRunAction?.Invoke(true);

                RefreshRunResult();

                Log.LogShow("---------------ContinueRunEnd----------------", LogLevel.Debug, false);
            }
        }

        /// <summary>
        /// Cancels the loop, then polls every 100 ms until the pass in flight completes. Being
        /// async void, it hands control back to its caller at the first await, so the run may still
        /// be going when the call returns.
        /// </summary>
        public async void Stop()
        {
            Cancle();
            Log.LogShow($"ToolPageViewModel::ContinueRun::Stoped::ToolBlockTask.IsCompleted:{ToolPageTask?.IsCompleted}", LogLevel.Debug, false);
            while (ToolPageTask?.IsCompleted == false)
            {
                Log.LogShow("ToolPageViewModel::ContinueRun::Stoped::ToolBlockTask.Delay 100ms", LogLevel.Debug, false);
                await Task.Delay(100);
            }
            Log.LogShow("ToolPageViewModel::ContinueRun::Stoped", LogLevel.Debug, false);
        }

        /// <summary>
        /// Only signals the token and clears the flag; it doesn't wait for the running pass.
        /// </summary>
        public void Cancle()
        {
            TokenSource?.Cancel();
            IsInContinueRun = false;
        }

        /// <summary>
        /// Removes a tool by its ToolBlock index. The two messages go out while the tool is still
        /// in the block, carrying its Identity so listeners can drop its shown image and overlay.
        /// </summary>
        public void RemoveTool(int index)
        {
            if (ToolBlock == null || index >= ToolBlock.Tools.Count || index == -1 || ToolBlock.Tools[index] == null)
                return;
            ITool tool = ToolBlock.Tools[index];
            //Remove Relative Msg
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(eMessageID.RefreshShowingImage, tool.Identity);
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(eMessageID.OnToggleGraphicsOverlay, tool.Identity);

            ToolBlock.RemoveTool(tool);
            //DeleteTreeItem
            TreeItemlist.RemoveAt(index + 1);
            for (var i = index + 1; i < TreeItemlist.Count; i++)
            {
                TreeItemlist[i].Index = i - 1;
            }
            InitToolMoveStatus();

            //infrom update tool list
            InitLinkableList();
            OnUpdateToolAction?.Invoke();
            OnRemoveToolAction?.Invoke(tool);

            Log.LogShow("Delete Tool " + tool.Name);
        }

        /// <summary>
        /// Removes an input pin by path from the tool model. Fake-property tools remove their own
        /// inputs, and a StringTemplateTool reaching that branch also drops the path from its
        /// Parameters. Any other tool loses every input pin whose Path matches.
        /// </summary>
        public void RemoveInputPin(int index, string path)
        {
            if (ToolBlock == null || index >= ToolBlock.Tools.Count || index == -1 || ToolBlock.Tools[index] == null ||
                string.IsNullOrEmpty(path))
                return;

            ITool tool = ToolBlock.Tools[index];

            if (tool is FakePropertyTool fakeTool)
            {
                fakeTool.RemoveInput(path);

                if (tool is StringTemplateTool stringTemplateTool)
                {
                    stringTemplateTool.Parameters.Remove(path);
                }
            }
            else
            {
                tool.InputPins.RemoveAll(x => x.Path.Equals(path));
            }
        }


        /// <summary>
        /// Same split as RemoveInputPin, applied to outputs; no tree item or connection is touched
        /// here.
        /// </summary>
        public void RemoveOutPin(int index, string path)
        {
            if (ToolBlock == null || index >= ToolBlock.Tools.Count || index == -1 || ToolBlock.Tools[index] == null ||
                string.IsNullOrEmpty(path))
                return;

            ITool tool = ToolBlock.Tools[index];

            if (tool is FakePropertyTool fakeTool)
            {
                fakeTool.RemoveOutput(path);
            }
            else
            {
                //Cause the output will be auto generate by the run method. only remove the output
                tool.OutputPins.RemoveAll(x => x.Path.Equals(path));
            }
        }

        /// <summary>
        /// Adds a tool at a tool index, where -1 or anything past the end means append. The tool is
        /// appended to the block and then moved into place. Its tree item is inserted at index + 1,
        /// and every later item is renumbered.
        /// </summary>
        public void AddTool(ITool tool, int index = -1)
        {
            if (ToolBlock == null)
            {
                Log.LogShow("ToolBlock is null,AddTool fault Return", LogLevel.Error);
                return;
            }

            // Clamps first so that the move and the tree insert below see a valid index.
            if (index > ToolBlock.Tools.Count || index == -1)
                index = ToolBlock.Tools.Count;

            ToolBlock.AddTool(tool);
            TreeItem item = null;
            if (tool is FakePropertyTool fakeTool)
            {
                item = new TreeItem(isChildPin: false, isFakePropTool: true)
                {
                    TextName = tool.Name,
                    Childern = new ObservableCollection<TreeItem>(),
                    Index = index
                };
            }
            else
            {
                item = new TreeItem(isChildPin: false, isFakePropTool: false)
                {
                    TextName = tool.Name,
                    Childern = new ObservableCollection<TreeItem>(),
                    Index = index
                };
            }

            // Skips the move when appending, since AddTool already left the tool last. Example:
            // with tools [T0, T1], AddTool(x, 1) gives [T0, T1, x], and MoveTool(2, 1) yields [T0,
            // x, T1].
            if (index != ToolBlock.Tools.Count - 1 && index < ToolBlock.Tools.Count)
            {
                ToolBlock.MoveTool(ToolBlock.Tools.Count - 1, index);
            }

            AddPin(item, tool);

            // Continuing the example, tree [Inputs, T0, T1, Outputs] has Count 4, so index 1
            // inserts at position 2. The loop then sets x to 1, T1 to 2 and Outputs to 3. An
            // append also takes this branch, because index equals the old tool count (Count - 2),
            // so the item lands just before Outputs.
            if (index >= 0 && index < TreeItemlist.Count - 1)
            {
                TreeItemlist.Insert(index + 1, item);

                for (var i = index + 1; i < TreeItemlist.Count; i++)
                {
                    TreeItemlist[i].Index = i - 1;
                }
            }
            else
                TreeItemlist?.Insert((TreeItemlist.Count - 1), item);
            InitToolMoveStatus();

            InitLinkableList();

            OnUpdateToolAction?.Invoke();

            Log.LogShow("Add Tool " + tool.Name);
        }

        #region AddToolBlockOutput

        /// <summary>
        /// Adds a pin to the block's inputs and to the Inputs head. Inside the page a block input
        /// acts as a source, so the item is flagged IsInputNotOutput false and IsOutput true, and
        /// it can link to tool input pins. The tree changes only if ToolBlock.AddInput accepts the
        /// name.
        /// </summary>
        public void AddToolBlockInput(Type type, TreeItem treeItem)
        {
            TreeItem defultItem = TreeItemlist.FirstOrDefault();
            if (defultItem != null && ToolBlock != null)
            {
                TreeItem item = new TreeItem(isChildPin: true, isFakePropTool: false)
                {
                    TextName = treeItem.TextName,
                    Index = treeItem.Index,
                    PinType = treeItem.PinType,
                    Path = treeItem.TextName,
                    IsInputNotOutput = false,
                    IsOutput = true,
                    Parent = defultItem,
                    IsAbleToEditName = treeItem.IsAbleToEditName
                };
                // A null name is passed on as an empty string.
                if (ToolBlock.AddInput(item.TextName ?? "", type))
                {
                    defultItem.Childern.Add(item);

                    // Keeps the move buttons consistent: a sole child can't move; otherwise the
                    // former last child may now move down and the new one may move up.
                    if (defultItem.Childern.Count == 1)
                    {
                        item.EnableMoveDown = false;
                        item.EnableMoveUp = false;
                    }
                    else if (defultItem.Childern.Count > 1)
                    {
                        defultItem.Childern[defultItem.Childern.Count - 2].EnableMoveDown = true;
                        item.EnableMoveUp = true;
                    }

                    // Replaces the Index copied from treeItem with the position among the head's
                    // children; the last child never moves down.
                    item.Index = defultItem.Childern.Count - 1;
                    item.EnableMoveDown = false;
                    InitLinkableList();
                }
            }
        }

        /// <summary>
        /// Mirror of AddToolBlockInput for the Outputs head. A block output is a sink inside the
        /// page, so it is flagged as an input and links to tool output pins.
        /// </summary>
        public void AddToolBlockOutput(Type type, TreeItem treeItem)
        {
            TreeItem defultItem = TreeItemlist.LastOrDefault();
            if (defultItem != null && ToolBlock != null)
            {
                TreeItem item = new TreeItem(isChildPin: true, isFakePropTool: false)
                {
                    TextName = treeItem.TextName,
                    Index = treeItem.Index,
                    PinType = treeItem.PinType,
                    Path = treeItem.TextName,
                    IsInputNotOutput = true,
                    IsOutput = false,
                    Parent = defultItem,
                    IsAbleToEditName = treeItem.IsAbleToEditName
                };
                if (ToolBlock.AddOutput(item.TextName ?? "", type))
                {
                    defultItem.Childern.Add(item);

                    if (defultItem.Childern.Count == 1)
                    {
                        item.EnableMoveDown = false;
                        item.EnableMoveUp = false;
                    }
                    else if (defultItem.Childern.Count > 1)
                    {
                        defultItem.Childern[defultItem.Childern.Count - 2].EnableMoveDown = true;
                        item.EnableMoveUp = true;
                    }

                    item.Index = defultItem.Childern.Count - 1;
                    item.EnableMoveDown = false;
                    InitLinkableList();
                }
            }
        }

        #endregion

        /// <summary>
        /// Renames a tool. A bad index or a name equal to the block's own name returns false with
        /// no message. A name already used by any tool shows an error, and that includes the tool
        /// being renamed, since it matches itself.
        /// </summary>
        public bool EditToolName(int index, string name)
        {
            if (ToolBlock == null || index >= ToolBlock.Tools.Count || index == -1 || ToolBlock.Tools[index] == null ||
                string.Equals(name, ToolBlock.Name))
                return false;
            if (ToolBlock.Tools.Any(tool => tool.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_ErrorMsg2"));
                return false;
            }

            var oldName = ToolBlock.Tools[index].Name;
            ToolBlock.Tools[index].Name = name;
            // Tree position is tool index + 1.
            TreeItemlist[index + 1].TextName = name;

            // For a nested ToolBlock, OnToolStatusChanged is sent with that block as the payload.
            if (ToolBlock.Tools[index] is ToolBlock toolBlock)
            {
                BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(eMessageID.OnToolStatusChanged, toolBlock);
            }

            Log.LogShow("Rename Tool " + oldName + "->" + name);
            return true;
        }

        /// <summary>
        /// Renames an input pin found by Path after two checks: the name must pass TextUtil, and it
        /// must not clash with any of the tool's input names. For fake-property tools, ChangeKey
        /// from the old pin name must succeed before the pin takes the new name. Only the model pin
        /// changes here.
        /// </summary>
        public bool EditInputPinName(int index, string path, string name)
        {
            if (ToolBlock == null || index >= ToolBlock.Tools.Count || index == -1 || ToolBlock.Tools[index] == null ||
                string.IsNullOrEmpty(path))
                return false;

            if (!TextUtil.CheckIfStringIsValid(name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                return false;
            }

            ITool tool = ToolBlock.Tools[index];

            // Every existing name counts here, so renaming a pin to its own name is rejected with
            // this message.
            if (tool.InputPins.Any(pin => pin.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                return false;
            }

            ToolPin pin = tool.InputPins.Where(x => string.Equals(x.Path, path)).FirstOrDefault();
            if (tool is FakePropertyTool faketool)
            {
                if (pin != null && faketool.ChangeKey(pin.Name, name))
                {
                    pin.Name = name;
                    return true;
                }
                return false;
            }
            else
            {
                if (pin != null)
                {
                    pin.Name = name;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Output counterpart of EditInputPinName, with the same checks and the same ChangeKey rule
        /// for fake-property tools.
        /// </summary>
        public bool EditOutputPinName(int index, string path, string name)
        {
            if (ToolBlock == null || index >= ToolBlock.Tools.Count || index == -1 || ToolBlock.Tools[index] == null ||
                string.IsNullOrEmpty(path))
                return false;

            if (!TextUtil.CheckIfStringIsValid(name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                return false;
            }

            ITool tool = ToolBlock.Tools[index];
            if (tool.OutputPins.Any(pin => pin.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                return false;
            }

            ToolPin pin = tool.OutputPins.Where(x => string.Equals(x.Path, path)).FirstOrDefault();
            if (tool is FakePropertyTool faketool)
            {
                if (pin != null && faketool.ChangeKey(pin.Name, name))
                {
                    pin.Name = name;
                    return true;
                }
                return false;
            }
            else
            {
                if (pin != null)
                {
                    pin.Name = name;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only the label of the Inputs head child whose Path matches changes; Path and the
        /// ToolBlock are left as they are.
        /// </summary>
        public void EditInputPinNameInChildPage(string path, string name)
        {
            TreeItem defultItem = TreeItemlist.FirstOrDefault();
            if (defultItem != null && ToolBlock != null)
            {
                TreeItem item = defultItem.Childern.Where(item => string.Equals(path, item.Path)).FirstOrDefault();
                if (item != null)
                {
                    item.TextName = name;
                }
            }
        }

        /// <summary>
        /// Same as EditInputPinNameInChildPage, but for a child of the Outputs head.
        /// </summary>
        public void EditOutputPinNameInChildPage(string path, string name)
        {
            TreeItem defultItem = TreeItemlist.LastOrDefault();
            if (defultItem != null && ToolBlock != null)
            {
                TreeItem lastItem = defultItem.Childern.Where(item => string.Equals(path, item.Path)).FirstOrDefault();
                if (lastItem != null)
                {
                    lastItem.TextName = name;
                }
            }
        }

        /// <summary>
        /// Renames a block input. ChangeKey on the block must succeed before the pin takes the
        /// name, and afterwards RemoveFakeProperty is called with the pin's path.
        /// </summary>
        public bool EditToolBlockInputPinName(string path, string name)
        {
            if (ToolBlock == null || string.IsNullOrEmpty(path))
                return false;

            if (!TextUtil.CheckIfStringIsValid(name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                return false;
            }

            if (ToolBlock.InputPins.Any(pin => pin.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                return false;
            }

            ToolPin pin = ToolBlock.InputPins.Where(pin => string.Equals(path, pin.Path)).FirstOrDefault();
            if (pin != null && ToolBlock.ChangeKey(pin.Name, name))
            {
                pin.Name = name;
                ToolBlock.RemoveFakeProperty(path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the input case, without the RemoveFakeProperty call.
        /// </summary>
        public bool EditToolBlockOutputPinName(string path, string name)
        {
            if (ToolBlock == null || string.IsNullOrEmpty(path))
                return false;

            if (!TextUtil.CheckIfStringIsValid(name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                return false;
            }

            if (ToolBlock.OutputPins.Any(pin => pin.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                return false;
            }

            ToolPin pin = ToolBlock.OutputPins.Where(pin => string.Equals(path, pin.Path)).FirstOrDefault();
            if (pin != null && ToolBlock.ChangeKey(pin.Name, name))
            {
                pin.Name = name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the matching child of the Inputs head if there is one. The block is then asked
        /// to remove the input by path even when no tree child matched, and link candidates are
        /// rebuilt.
        /// </summary>
        public void RemoveToolBlockInput(string path)
        {
            TreeItem defultItem = TreeItemlist.FirstOrDefault();
            if (defultItem != null && ToolBlock != null)
            {
                TreeItem item = defultItem.Childern.Where(item => string.Equals(path, item.Path)).FirstOrDefault();
                if (item != null)
                {
                    defultItem.Childern.Remove(item);
                }
                ToolBlock.RemoveInput(path);
                InitLinkableList();
            }
        }

        /// <summary>
        /// Outputs-head counterpart of RemoveToolBlockInput, with the same order of steps.
        /// </summary>
        public void RemoveToolBlockOutput(string path)
        {
            TreeItem defultItem = TreeItemlist.LastOrDefault();
            if (defultItem != null && ToolBlock != null)
            {
                TreeItem lastItem = defultItem.Childern.Where(item => string.Equals(path, item.Path)).FirstOrDefault();
                if (lastItem != null)
                {
                    defultItem.Childern.Remove(lastItem);
                }
                ToolBlock.RemoveOutput(path);
                InitLinkableList();
            }
        }

        /// <summary>
        /// Builds a tool item's pin children: inputs first, then outputs. Each child is also added
        /// to the item's InputPins or OutputPins, and its Index counts within that list; e.g.
        /// inputs A and B plus output R give children [A, B, R] with indices 0, 1 and 0. The type
        /// comes from PropertyHolder, with object as the fallback so the link checks always have a
        /// type.
        /// </summary>
        private static void AddPin(TreeItem item, ITool tool)
        {
            foreach (var pin in tool.InputPins)
            {
                TreeItem treeItem = new TreeItem(isChildPin: true, isFakePropTool: false)
                {
                    TextName = pin.Name,
                    Path = pin.Path,
                    IsInputNotOutput = true,
                    Parent = item,
                    PinType = new PropertyHolder(tool, pin.Path).PropertyType ?? typeof(object)
                };
                item.Childern.Add(treeItem);

                item.InputPins.Add(treeItem);
                treeItem.Index = item.InputPins.Count - 1;
            }

            foreach (var pin in tool.OutputPins)
            {
                TreeItem treeItem = new TreeItem(isChildPin: true, isFakePropTool: false)
                {
                    TextName = pin.Name,
                    Path = pin.Path,
                    IsInputNotOutput = false,
                    Parent = item,
                    PinType = new PropertyHolder(tool, pin.Path).PropertyType ?? typeof(object)
                };
                item.Childern.Add(treeItem);

                item.OutputPins.Add(treeItem);
                treeItem.Index = item.OutputPins.Count - 1;

                // Outputs of these two tool kinds can't be deleted from the tree.
                if(tool is StringTemplateTool || tool is MathExpressionTool)
                {
                    treeItem.EnableDelete = false;
                }
            }

            // Sets the move flags for each list once all of its pins are in.
            TreeItem.InitItemListMoveStatus(item.InputPins);
            TreeItem.InitItemListMoveStatus(item.OutputPins);
        }

        public void AddConnection(ToolConnection connection) => ToolBlock?.AddConnection(connection);

        /// <summary>
        /// Removes every connection where the tool is the source at this path or the destination at
        /// this path. The matches are copied with ToList first, so the block's connection list
        /// isn't enumerated while it changes. Without a block, nothing happens.
        /// </summary>
        public void RemoveConnection(ITool tool, string path)
        {
            var connections = ToolBlock?.ToolConnections.Where(i => (string.Equals(i.SourcePath, path) &&
                                                                    i.Source == tool) ||
                                                                    string.Equals(i.DestinationPath, path) && i.Destination == tool).ToList();
            if (connections != null)
                foreach (var connection in connections)
                {
                    ToolBlock?.RemoveConnection(connection);
                }
        }

        /// <summary>
        /// Builds the whole tree from ToolBlock in the layout TreeItemlist expects. It only
        /// appends, so it expects an empty list; a second call would add a second set of items.
        /// </summary>
        public void LoadToolsTreeViewData()
        {
            Log.LogEventEnter(methodName: "LoadToolsTreeViewData");
            if (ToolBlock != null)
            {
                //FirstOneIsDefult
                TreeItem defultItem = new TreeItem(isChildPin: false, false)
                {
                    Index = -1,
                    IsInputNotOutput = true,
                    TextName = "Inputs",
                    Childern = new ObservableCollection<TreeItem>(),
                    IsChildPin = false,
                    IsPinList = true,
                    Path = ToolBlock.Name
                };

                // Block inputs are sources inside the page, hence IsOutput. Index is the pin's
                // position in the block's InputPins.
                foreach (var pin in ToolBlock.InputPins)
                {
                    defultItem.Childern.Add(new TreeItem(isChildPin: true, false)
                    {
                        TextName = pin.Name,
                        PinType = new PropertyHolder(ToolBlock, pin.Path).PropertyType ?? typeof(object),
                        Index = ToolBlock.InputPins.IndexOf(pin),
                        Path = pin.Path,
                        Parent = defultItem,
                        IsOutput = true,
                        IsAbleToEditName = true
                    });
                }

                TreeItemlist?.Add(defultItem);
                TreeItem.InitItemListMoveStatus(defultItem.Childern);

                for (int i = 0; i < ToolBlock.Tools.Count; i++)
                {
                    // The two tool item kinds differ only in the fake-property flag, and Index is
                    // the tool index.
                    if (ToolBlock.Tools[i] is FakePropertyTool fakeTool)
                    {
                        TreeItem item = new TreeItem(isChildPin: false, true)
                        {
                            TextName = ToolBlock.Tools[i].Name,
                            Index = i,
                            Childern = new ObservableCollection<TreeItem>()
                        };
                        AddPin(item, ToolBlock.Tools[i]);
                        TreeItemlist?.Add(item);
                    }
                    else
                    {
                        TreeItem item = new TreeItem(isChildPin: false, false)
                        {
                            TextName = ToolBlock.Tools[i].Name,
                            Index = i,
                            Childern = new ObservableCollection<TreeItem>()
                        };
                        AddPin(item, ToolBlock.Tools[i]);
                        TreeItemlist?.Add(item);
                    }
                }

                //LastOneIsOutputPinlist
                TreeItem lastItem = new TreeItem(isChildPin: false, false)
                {
                    Index = ToolBlock.Tools.Count,
                    IsOutput = true,
                    TextName = "Outputs",
                    Childern = new ObservableCollection<TreeItem>(),
                    IsChildPin = false,
                    IsPinList = true,
                    Path = ToolBlock.Name
                };

                // The Outputs head gets Index = tool count, so every Index stays one behind its
                // tree position. Block outputs are sinks inside the page, hence IsInputNotOutput
                // true.
                foreach (var pin in ToolBlock.OutputPins)
                {
                    lastItem.Childern.Add(new TreeItem(isChildPin: true, false)
                    {
                        TextName = pin.Name,
                        PinType = new PropertyHolder(ToolBlock, pin.Path).PropertyType ?? typeof(object),
                        Index = ToolBlock.OutputPins.IndexOf(pin),
                        Path = pin.Path,
                        Parent = lastItem,
                        IsInputNotOutput = true,
                        IsAbleToEditName = true
                    });
                }

                TreeItemlist?.Add(lastItem);

                TreeItem.InitItemListMoveStatus(lastItem.Childern);
                InitToolMoveStatus();

                //find all the choosable and enable
                Task.Factory.StartNew(() =>
                {
                    // Runs on another thread without a reset, since every item was just created
                    // with no candidates. LoadToolsTreeViewData returns before the candidates are
                    // ready.
                    InitLinkableList(false);
                });
            }

            Log.LogEventLeave(methodName: "LoadToolsTreeViewData");
        }

        /// <summary>
        /// Moves a block pin inside the Inputs or Outputs head through TreeItem.MoveItemUp; the
        /// ToolBlock isn't called here. An unknown path does nothing.
        /// </summary>
        public void MoveToolBlockPinUp(bool isInput, string path)
        {
            TreeItem defultItem;
            if (isInput)
                defultItem = TreeItemlist.FirstOrDefault();
            else
                defultItem = TreeItemlist.LastOrDefault();
            if (defultItem != null)
            {
                TreeItem pin = defultItem.Childern.Where(i => string.Equals(path, i.Path)).FirstOrDefault();
                if (pin != null)
                {
                    pin.MoveItemUp();
                }
            }
        }

        /// <summary>
        /// Downward counterpart of MoveToolBlockPinUp.
        /// </summary>
        public void MoveToolBlockPinDown(bool isInput, string path)
        {
            TreeItem defultItem;
            if (isInput)
                defultItem = TreeItemlist.FirstOrDefault();
            else
                defultItem = TreeItemlist.LastOrDefault();
            if (defultItem != null)
            {
                TreeItem pin = defultItem.Childern.Where(i => string.Equals(path, i.Path)).FirstOrDefault();
                if (pin != null)
                {
                    pin.MoveItemDown();
                }
            }
        }

        /// <summary>
        /// Marks each tool item with its last run result. It needs the full layout (the Inputs
        /// head, one item per tool, the Outputs head), so two tools need a tree Count of 4. Any
        /// mismatch, such as an unloaded tree, only logs a warning.
        /// </summary>
        public void RefreshRunResult()
        {
            if (ToolBlock != null && ToolBlock.Tools.Count > 0 && TreeItemlist.Count >= 3 && TreeItemlist.Count - 2 == ToolBlock.Tools.Count)
                for (int i = 0; i < ToolBlock.Tools.Count; i++)
                {
                    // Tool i maps to tree position i + 1, and IsSuccess is true only for
                    // RunResult.Success.
                    TreeItemlist[i + 1].IsSuccess =
                        ToolBlock.Tools[i].RunStatus!.Result == RunResult.Success;
                    TreeItemlist[i + 1].IsShowResultIcon = true;
                }
            else
            {
                Log.LogShow($"RefreshRunResult:Tools.Count is {ToolBlock?.Tools.Count}, TreeItemlist.Count is {TreeItemlist.Count}", LogLevel.Warn, false);
            }
        }

        /// <summary>
        /// Clears images, unregisters the pin callback and cancels a continuous run. The tree and
        /// the ToolBlock are left as they are.
        /// </summary>
        public void Clear()
        {
            MainImage = null;
            ImageList?.Clear();
            ResultImageList.Clear();
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.RemoveRegister(RefreshCallback);
            TokenSource?.Cancel();
        }

        /// <summary>
        /// Recomputes which child pins may be linked, gathering the pin children of every tree
        /// item. With needToReset, pins that had candidates are cleared and disabled first, while
        /// pins with no candidates keep their EnableLink value.
        /// </summary>
        public void InitLinkableList(bool needToReset = true)
        {
            List<TreeItem> pins = new List<TreeItem>();
            foreach (var item in TreeItemlist)
            {
                pins.AddRange(item.Childern.Where(i => i.IsChildPin));
            }

            if (needToReset)
            {
                foreach (var pin in pins)
                {
                    if (pin.LinkablePins.Count > 0)
                    {
                        pin.EnableLink = false;
                        pin.LinkablePins.Clear();
                    }
                }
            }

            foreach (var pin in pins)
            {
                // A candidate must face the other way, belong to another parent item, and have a
                // fitting type. That is the same type, a candidate input whose type accepts this
                // pin's type, or a candidate flagged IsOutput (a block input) whose type fits into
                // this pin's type. Example: a tool output of int links to another tool's object
                // input, since object is assignable from int.
                if ((pins.Where(i => i.IsInputNotOutput == !pin.IsInputNotOutput && (
                   i.PinType == pin.PinType || (i.IsInputNotOutput && i.PinType.IsAssignableFrom(pin.PinType))
                       || (i.IsOutput && i.PinType.IsAssignableTo(pin.PinType))) && i.Parent != pin.Parent)
                    .Where(i => !pin.LinkablePins.Contains(i)).ToList() is List<TreeItem> linkables) && linkables.Count > 0)
                    foreach (var linkable in linkables)
                    {
                        if (!pin.LinkablePins.Contains(linkable))
                        {
                            // Links are stored both ways, so when the loop later reaches the other
                            // pin, it finds this one already listed and skips it.
                            pin.LinkablePins.Add(linkable);
                            pin.EnableLink = true;

                            linkable.LinkablePins.Add(pin);
                            linkable.EnableLink = true;
                        }
                    }
            }
        }
        /// <summary>
        /// Acts only on OnOperatePins messages whose payload is a top-level item of this page's
        /// tree. Contains doesn't look into children, so pin children and other pages' items are
        /// ignored.
        /// </summary>
        private void OnOperatePinsCallback(int msg, object what)
        {
            if (msg == (int)eMessageID.OnOperatePins)
            {
                if (what is TreeItem pin && TreeItemlist.Contains(pin))
                {
                    InitLinkableList();
                    OnUpdateToolAction?.Invoke();
                }
            }

        }

        /// <summary>
        /// Renumbers every item as position - 1, giving Inputs -1, each tool its tool index and
        /// Outputs the tool count, and refreshes the tool rows' move flags.
        /// </summary>
        public void ReSortItemList()
        {
            for (int i = 0; i < TreeItemlist.Count; i++)
            {
                TreeItemlist[i].Index = i - 1;
            }
            InitToolMoveStatus();
        }

        /// <summary>
        /// Sets the move flags of the tool rows (between the two heads): the first can't move up,
        /// the last can't move down.
        /// </summary>
        public void InitToolMoveStatus()
        {
            TreeItem.InitItemListMoveStatus(TreeItemlist.Skip(1).Take(TreeItemlist.Count - 2).ToList());
        }

        /// <summary>
        /// True only when the block exists and holds at least one Tool3D.
        /// </summary>
        public bool Contain3DTool()
        {
            if (ToolBlock == null)
                return false;

            if (ToolBlock.Tools.Count == 0)
                return false;

            return ToolBlock.Tools.Any(tool => tool is Tool3D);
        }
    }
}
