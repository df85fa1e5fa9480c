/*
 * A view-model node for a tree of tool blocks and their pins, with values stored through the base
 * class's GetProperty/SetProperty. A node's Childern list holds its input pins first and its
 * output pins after them, and the same items are mirrored in InputPins and OutputPins. The add,
 * remove and move methods all depend on that layout to translate between a pin's position in
 * Childern and its Index within its own list. The commands built in the constructor either insert
 * pins locally (add input or output) or send a message through the global message handler (add
 * pins, delete, remove link) for other code to act on. Every structural change also updates
 * EnableMoveUp and EnableMoveDown, so only the first pin of a list cannot move up and only the
 * last cannot move down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Event;
using BraviLio.Common.WPF.Core.Handler;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Utils;

namespace BraviLio.Tool.UI.ViewModel
{
    public class TreeItem : ObservableObject
    {
        /// <summary>
        /// Both type lists stay null until InitTypes runs. That happens in the constructor for a
        /// fake property tool, or when IsPinList is set true on a node that is not a child pin.
        /// </summary>
        public ObservableCollection<Common.SystemType> SystemTypes;
        public ObservableCollection<Common.SystemType> BasaltTypes;
        /// <summary>
        /// Ordered as all input pins followed by all output pins. RemoveInputPin, RemoveOutputPin
        /// and the MoveItem methods compute Childern positions from that order.
        /// </summary>
        public ObservableCollection<TreeItem> Childern { get; set; } = new ObservableCollection<TreeItem>();

        public ObservableCollection<TreeItem> InputPins { get; set; } = new ObservableCollection<TreeItem>();

        public ObservableCollection<TreeItem> OutputPins { get; set; } = new ObservableCollection<TreeItem>();

        public ObservableCollection<TreeItem> LinkablePins { get; set; } = new ObservableCollection<TreeItem>();

        public TextBlock TextBlock { get; set; } = new TextBlock();

        public Rectangle TextBlockRectanle { get; set; } = new Rectangle();

        /// <summary>
        /// Name editing and pin adding depend on these flags. For example, the defaults (child pin,
        /// not fake) leave IsAbleToAddPins false and give no type lists.
        /// </summary>
        public TreeItem(bool isChildPin = true, bool isFakePropTool = false)
        {
            TextBlockRectanle = new Rectangle();
            this.AddInPutPropertyCommand = new DelegateCommand(this.OnClickAddInPutPropertyBtn, this.CanExecuteForTreeViewItem);
            AddOutPutPropertyCommand = new DelegateCommand(this.OnClickAddOutPutPropertyBtn, this.CanExecuteForTreeViewItem);
            this.AddPinsCommand = new DelegateCommand(this.OnClickAddPinsBtn, this.CanExecuteForTreeViewItem);
            this.DeleteCommand = new DelegateCommand(this.OnClickDeleteBtn, this.CanExecuteForTreeViewItem);
            this.RemoveLinkCommand = new DelegateCommand(this.OnClickRemoveLinkBtn, this.CanExecuteForTreeViewItem);

            IsChildPin = isChildPin;
            // Only a top-level node that is not a fake property tool may add pins.
            IsAbleToAddPins = !IsChildPin && !isFakePropTool;
            if (!IsAbleToEditName)
            {
                // Names are editable only on a node that is neither a child pin nor a pin list,
                // the same rule the IsPinList setter applies later.
                IsAbleToEditName = !IsChildPin && !IsPinList;
            }

            // A fake property tool needs its type choices at once, while other nodes load them
            // lazily through IsPinList.
            if (isFakePropTool)
            {
                InitTypes();
            }
            EnableDelete = true;
        }
        /// <summary>
        /// Fills the two type-choice lists. Existing collections are cleared and reused rather than
        /// replaced, so anything already holding them sees the new contents. Calling this twice
        /// still leaves exactly ten system entries, not twenty.
        /// </summary>
        public void InitTypes()
        {
            if (SystemTypes == null)
            {
                SystemTypes = new ObservableCollection<Common.SystemType>();
            }
            else
            {
                SystemTypes.Clear();
            }
            SystemTypes.Add(new Common.SystemType(typeof(object)));
            SystemTypes.Add(new Common.SystemType(typeof(string)));
            SystemTypes.Add(new Common.SystemType(typeof(float)));
            SystemTypes.Add(new Common.SystemType(typeof(char)));
            SystemTypes.Add(new Common.SystemType(typeof(double)));
            SystemTypes.Add(new Common.SystemType(typeof(int)));
            SystemTypes.Add(new Common.SystemType(typeof(bool)));
            SystemTypes.Add(new Common.SystemType(typeof(DateTime)));
            SystemTypes.Add(new Common.SystemType(typeof(TimeSpan)));
            SystemTypes.Add(new Common.SystemType(typeof(System.Collections.IList)));
            // The same create-or-clear step as above, so repeated calls never duplicate entries.
            if (BasaltTypes == null)
            {
                BasaltTypes = new ObservableCollection<Common.SystemType>();
            }
            else
            {
                BasaltTypes.Clear();
            }
            BasaltTypes.Add(new Common.SystemType(typeof(VisionImage)));
            BasaltTypes.Add(new Common.SystemType(typeof(PointCloud)));
            BasaltTypes.Add(new Common.SystemType(typeof(Point2i)));
            BasaltTypes.Add(new Common.SystemType(typeof(Point2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Point2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Point3f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Point3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Size2i)));
            BasaltTypes.Add(new Common.SystemType(typeof(Size2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Size2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Size3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(RRect)));
            BasaltTypes.Add(new Common.SystemType(typeof(Rect2i)));
            BasaltTypes.Add(new Common.SystemType(typeof(Rect2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Rect2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec2i)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec3i)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec3f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec4f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Vec4d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Plane3f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Plane3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Line2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Line2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(LineSegment2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(LineSegment2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Circle2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Circle2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Ellipse2f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Ellipse2d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Polygon2i)));
            BasaltTypes.Add(new Common.SystemType(typeof(Mat33f)));
            BasaltTypes.Add(new Common.SystemType(typeof(Mat33d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Intrinsics)));
            BasaltTypes.Add(new Common.SystemType(typeof(Extrinsic)));
            BasaltTypes.Add(new Common.SystemType(typeof(MultiCamExtrinsics)));
            BasaltTypes.Add(new Common.SystemType(typeof(Distcoeffs)));
            BasaltTypes.Add(new Common.SystemType(typeof(Line3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(LineSegment3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Pose3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(BoundingBox3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(OrientedBoundingBox3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Sphere3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Cylinder3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Circle3d)));
            BasaltTypes.Add(new Common.SystemType(typeof(Rectangle3d)));
        }

        public string TextName { get => GetProperty<string>(); set => SetProperty(value); }

        public string Path { get => GetProperty<string>(); set => SetProperty(value); }

        /// <summary>
        /// An unset pin type reads as object, so callers never receive null here.
        /// </summary>
        public Type PinType { get => GetProperty<Type>() ?? typeof(object); set => SetProperty(value); }

        public object PinValue { get => GetProperty<object>(); set => SetProperty(value); }

        /// <summary>
        /// Position within this pin's own InputPins or OutputPins list, not within the parent's
        /// Childern. Output pins therefore restart at 0.
        /// </summary>
        public int Index { get => GetProperty<int>(); set => SetProperty(value); }

        /// <summary>
        /// Assigned when a pin is added through the add-input or add-output commands. The MoveItem
        /// methods return without moving when it is null.
        /// </summary>
        public TreeItem Parent { get; set; }

        public bool IsChildPin { get; set; }
        /// <summary>
        /// Empties all pin lists and drops the rectangle. After this, TextBlockRectanle is null and
        /// must be checked before use.
        /// </summary>
        public void Clear()
        {
            Childern.Clear();
            InputPins.Clear();
            OutputPins.Clear();
            LinkablePins.Clear();
            TextBlockRectanle = null;
        }
        public ICommand AddInPutPropertyCommand
        {
            get => GetProperty<ICommand>();
            set { SetProperty(value); }
        }
        public ICommand AddOutPutPropertyCommand
        {
            get => GetProperty<ICommand>();
            set { SetProperty(value); }
        }
        /// <summary>
        /// Setting this also sets IsOutput to the opposite value, which rewrites LinkButtonText to
        /// the same text this setter chose. The coupling runs one way: setting IsOutput directly
        /// does not change this property.
        /// </summary>
        public bool IsInputNotOutput
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                IsOutput = !value;
                this.LinkButtonText = value ? BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("ToolBlock_ContextMenu_LinkFrom") : BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("ToolBlock_ContextMenu_LinkTo");
            }
        }
        public bool EnableLink
        {
            get => GetProperty<bool>();
            set { SetProperty(value); }
        }



        /// <summary>
        /// Changes only IsOutput and the link text. IsInputNotOutput, which the MoveItem methods
        /// read to choose a pin list, keeps its previous value.
        /// </summary>
        public bool IsOutput
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                LinkButtonText = value ? BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("ToolBlock_ContextMenu_LinkTo") : BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("ToolBlock_ContextMenu_LinkFrom");
            }
        }
        /// <summary>
        /// Marking a node as a pin list turns off pin adding and, for a non-child node, loads the
        /// type choices. Setting it back to false does not turn pin adding on again.
        /// </summary>
        public bool IsPinList
        {
            get => GetProperty<bool>();
            set
            {
                if (value)
                {
                    IsAbleToAddPins = false;
                    if (!IsChildPin)
                    {
                        this.InitTypes();
                    }
                }
                // Recomputed on every set, so the result follows the current IsChildPin value
                // together with the new flag.
                IsAbleToEditName = !IsChildPin && !value;
                SetProperty(value);
            }
        }
        public ICommand LinkToCommand
        {
            get => GetProperty<ICommand>();
            set { SetProperty(value); }
        }
        public ICommand RemoveLinkCommand
        {
            get => GetProperty<ICommand>();
            set { SetProperty(value); }
        }
        public bool ShowRemoveLinkMenu
        {
            get => GetProperty<bool>();
            set { SetProperty(value); }
        }

        /// <summary>
        /// Together with HasInput, this keeps ShowRemoveLinkMenu true while either link exists. For
        /// example, with HasInput true, setting HasOutput false still leaves the menu shown.
        /// </summary>
        public bool HasOutput
        {
            get => GetProperty<bool>();
            set
            {
                if (!value)
                {
                    ShowRemoveLinkMenu = this.HasInput;

                }
                else
                {
                    ShowRemoveLinkMenu = value;
                }
                SetProperty(value);
            }
        }
        public bool HasInput
        {
            get => GetProperty<bool>();
            set
            {
                // Clearing input links hides the menu only if HasOutput is also false at that
                // moment.
                if (!value)
                {
                    ShowRemoveLinkMenu = HasOutput;
                }
                else
                {
                    ShowRemoveLinkMenu = value;
                }
                SetProperty(value);
            }
        }
        public ICommand AddPinsCommand
        {
            get => GetProperty<ICommand>();
            set { SetProperty(value); }
        }
        public ICommand DeleteCommand
        {
            get => GetProperty<ICommand>();
            set { SetProperty(value); ; }
        }
        public bool EnableDelete
        {
            get => GetProperty<bool>();
            set { SetProperty(value); ; }
        }
        public bool IsAbleToAddPins { get => GetProperty<bool>(); set => SetProperty(value); }
        public string LinkButtonText { get => GetProperty<string>(); set => SetProperty(value); }

        public ICommand AddToPropertyListCommand { get => GetProperty<ICommand>(); set => SetProperty(value); }

        public ICommand RemoveToPropertyListCommand { get => GetProperty<ICommand>(); set => SetProperty(value); }

        public bool IsShowAddToPropertyListBtn { get => GetProperty<bool>(); set => SetProperty(value); }

        public bool IsShowRemoveToPropertyListBtn { get => GetProperty<bool>(); set => SetProperty(value); }

        public ICommand MoveUpCommand { get => GetProperty<ICommand>(); set => SetProperty(value); }
        public ICommand MoveDownCommand { get => GetProperty<ICommand>(); set => SetProperty(value); }

        public bool EnableMoveUp { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool EnableMoveDown { get => GetProperty<bool>(); set => SetProperty(value); }

        public Point Point { get; set; }
        public Point EndPoint { get; set; }

        public bool IsAbleToEditName { get => GetProperty<bool>(); set => SetProperty(value); }

        public bool IsShowResultIcon { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsSuccess { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsReadyToMoveTool { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsAbleToMoveIn { get => GetProperty<bool>(); set => SetProperty(value); }

        #region Set Value Actions

        /// <summary>
        /// Every command built in the constructor shares this check, so each is always enabled.
        /// </summary>
        private bool CanExecuteForTreeViewItem(object param)
        {
            return true;
        }
        /// <summary>
        /// The argument is the pin to add. Anything that is not a TreeItem is ignored, and Path
        /// falls back to the pin's TextName when empty.
        /// </summary>
        private void OnClickAddInPutPropertyBtn(object obj)
        {
            if (obj is TreeItem tree)
            {
                if (string.IsNullOrEmpty(tree.Path))
                {
                    tree.Path = tree.TextName;
                }
                tree.IsInputNotOutput = true;
                tree.Parent = this;
                // The new input goes just before the first output pin so that inputs stay ahead of
                // outputs in Childern. This requires OutputPins[0] to also be in Childern, because
                // Insert rejects the -1 that IndexOf returns otherwise.
                if (this.Childern.Count > 0 && this.OutputPins.Count > 0 && this.OutputPins[0] != null)
                {
                    var at = this.Childern.IndexOf(this.OutputPins[0]);
                    this.Childern.Insert(at, tree);
                }
                else
                {
                    this.Childern.Add(tree);
                }
                this.InputPins.Add(tree);
                // The new pin is always last, so it cannot move down. For example, adding a third
                // input sets InputPins[1].EnableMoveDown true and gives the new pin Index 2,
                // EnableMoveUp true and EnableMoveDown false.
                if (this.InputPins.Count == 1)
                {
                    tree.EnableMoveDown = false;
                    tree.EnableMoveUp = false;
                }
                else if (this.InputPins.Count > 1)
                {
                    this.InputPins[^2].EnableMoveDown = true;
                    tree.EnableMoveUp = true;
                }
                tree.Index = this.InputPins.Count - 1;
                tree.EnableMoveDown = false; ;
                // Asks the handler to redraw the tree for this node. Nothing is sent when no
                // handler is registered.
                BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(BraviLio.Common.WPF.Core.Handler.eMessageID.RefreshTreeView, this);
            }
        }
        /// <summary>
        /// Outputs form the tail of Childern, so the new pin is simply appended. Its Index and move
        /// flags then follow the same rules as for inputs.
        /// </summary>
        private void OnClickAddOutPutPropertyBtn(object obj)
        {
            if (obj is TreeItem tree)
            {
                if (string.IsNullOrEmpty(tree.Path))
                {
                    tree.Path = tree.TextName;
                }
                tree.IsOutput = true;
                tree.Parent = this;
                this.Childern.Add(tree);
                this.OutputPins.Add(tree);
                if (this.OutputPins.Count == 1)
                {
                    tree.EnableMoveDown = false;
                    tree.EnableMoveUp = false;
                }
                else if (this.OutputPins.Count > 1)
                {
                    this.OutputPins[^2].EnableMoveDown = true;
                    tree.EnableMoveUp = true;
                }
                tree.Index = this.OutputPins.Count - 1;
                tree.EnableMoveDown = false;
                BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(BraviLio.Common.WPF.Core.Handler.eMessageID.RefreshTreeView, this);
            }
        }
        /// <summary>
        /// Resets the move flags so that only the first item cannot move up and only the last
        /// cannot move down. With three items, all are first set true, then the first loses up and
        /// the last loses down. A single item gets both false, and null or empty input is left
        /// alone.
        /// </summary>
        public static void InitItemListMoveStatus(ICollection<TreeItem> itemList)
        {
            if (itemList == null || itemList.Count == 0)
            {
                return;
            }
            if (itemList.Count > 1)
            {
                foreach (var item in itemList)
                {
                    item.EnableMoveDown = true;
                    item.EnableMoveUp = true;
                }
            }
            else
            {
                itemList.First().EnableMoveUp = false;
                itemList.First().EnableMoveDown = false;
            }
            itemList.First().EnableMoveUp = false;
            itemList.Last().EnableMoveDown = false;
        }
        /// <summary>
        /// These three buttons do no work here. Each forwards its argument, or an empty string when
        /// null, to the message handler, and nothing happens when no handler is set.
        /// </summary>
        private void OnClickAddPinsBtn(object obj)
        {
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(BraviLio.Common.WPF.Core.Handler.eMessageID.AddTreeViewPin, obj ?? string.Empty);
        }
        private void OnClickDeleteBtn(object obj)
        {
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(BraviLio.Common.WPF.Core.Handler.eMessageID.DeleteTreeViewPin, obj ?? string.Empty);
        }

        private void OnClickRemoveLinkBtn(object obj)
        {
            BraviLio.Common.WPF.Core.Global.var.MessageHandler?.SendMessage(BraviLio.Common.WPF.Core.Handler.eMessageID.RemoveTreeViewPinLink, obj ?? string.Empty);
        }
        /// <summary>
        /// Removes the same position from InputPins and Childern, which relies on inputs occupying
        /// the start of Childern. Indexes past the end are skipped, but a negative index passes
        /// both checks and RemoveAt throws.
        /// </summary>
        public void RemoveInputPin(int index)
        {
            if (index < this.InputPins.Count)
            {
                this.InputPins.RemoveAt(index);
            }
            if (index < this.Childern.Count)
            {
                this.Childern.RemoveAt(index);
            }
            // Renumbers the remaining inputs from 0 and sets the flags only at the ends; middle
            // pins keep theirs. For example, removing index 0 of three pins gives the new first
            // pin down true and up false, and the new last pin up true and down false.
            for (int i = 0; i < this.InputPins.Count; i++)
            {
                this.InputPins[i].Index = i;
                if (i == 0 && this.InputPins.Count > 1)
                {
                    this.InputPins[i].EnableMoveDown = true;
                    this.InputPins[i].EnableMoveUp = false;
                }
                else if (this.InputPins.Count == 1)
                {
                    this.InputPins[i].EnableMoveDown = false;
                    this.InputPins[i].EnableMoveUp = false;
                }
                else if (i == this.InputPins.Count - 1)
                {
                    this.InputPins[i].EnableMoveUp = true;
                    this.InputPins[i].EnableMoveDown = false;
                }
            }
        }
        /// <summary>
        /// The output's place in Childern is offset by the number of inputs. For example, with two
        /// inputs, removing output 1 removes Childern[3].
        /// </summary>
        public void RemoveOutputPin(int index)
        {
            if (index < this.OutputPins.Count)
            {
                this.OutputPins.RemoveAt(index);
            }
            var i1 = this.InputPins.Count + index;
            if (i1 < this.Childern.Count)
            {
                this.Childern.RemoveAt(i1);
            }
            // The same renumbering and end-flag rules as RemoveInputPin, applied to the output
            // list.
            for (int i = 0; i < this.OutputPins.Count; i++)
            {
                this.OutputPins[i].Index = i;
                if (i == 0 && this.OutputPins.Count > 1)
                {
                    this.OutputPins[i].EnableMoveDown = true;
                    this.OutputPins[i].EnableMoveUp = false;
                }
                else if (this.OutputPins.Count == 1)
                {
                    this.OutputPins[i].EnableMoveDown = false;
                    this.OutputPins[i].EnableMoveUp = false;
                }
                else if (i == this.OutputPins.Count - 1)
                {
                    this.OutputPins[i].EnableMoveUp = true;
                    this.OutputPins[i].EnableMoveDown = false;
                }
            }
        }

        /// <summary>
        /// Passes NextUniqueName a check for whether a candidate is already the TextName of an
        /// input pin. Only inputs are searched, so an output pin may share the result.
        /// </summary>
        public string GetInputUniqueName(string name)
        {
            return TextUtil.NextUniqueName(name, pinName => this.InputPins.Any(pin => pin.TextName == pinName));
        }
        /// <summary>
        /// The output counterpart: uniqueness is checked against output pin names only.
        /// </summary>
        public string GetOutputUniqueName(string name)
        {
            return TextUtil.NextUniqueName(name, pinName => this.OutputPins.Any(pin => pin.TextName == pinName));
        }
        /// <summary>
        /// Swaps this pin with the previous child and returns true with that neighbour, or false
        /// with null when no move is made. Index must be above 0, so the first pin of a list cannot
        /// cross into the other section.
        /// </summary>
        public Tuple<bool, TreeItem> MoveItemUp()
        {
            if (this.Parent != null && this.Parent.Childern != null && this.Parent.Childern.IndexOf(this) > 0)
            {
                if (Index <= 0)
                {
                    return new Tuple<bool, TreeItem>(false, null);
                }
                int index = this.Parent.Childern.IndexOf(this);
                int index2 = this.Parent.Childern.IndexOf(this) - 1;
                var prevTool = this.Parent.Childern[index2];
                // The two swapped pins exchange their Index values with a decrement and an
                // increment. This assumes the neighbour is in the same list, which the Index check
                // guarantees.
                this.Parent.Childern.Move(index, index2);
                this.Index--;
                prevTool.Index++;
                if (this.IsInputNotOutput)
                {
                    if (this.Parent.InputPins.Contains(this))
                    {
                        this.Parent.InputPins.Remove(this);
                        // For inputs, a Childern position equals the position in InputPins, so
                        // index2 is reused directly.
                        this.Parent.InputPins.Insert(index2, this);
                        InitItemListMoveStatus(this.Parent.InputPins);
                    }
                }
                else
                {
                    if (this.Parent.OutputPins.Contains(this))
                    {
                        this.Parent.OutputPins.Remove(this);
                        // For outputs, the input count is subtracted. For example, with two
                        // inputs, an output moving from Childern 3 to 2 is inserted at OutputPins
                        // position 0.
                        this.Parent.OutputPins.Insert(index2 - this.Parent.InputPins.Count, this);
                        InitItemListMoveStatus(this.Parent.OutputPins);
                    }
                }
                return new Tuple<bool, TreeItem>(true, prevTool);
            }
            return new Tuple<bool, TreeItem>(false, null);
        }
        /// <summary>
        /// Swaps this pin with the next child and returns true with that neighbour, or false with
        /// null. A pin already last in Childern cannot move down.
        /// </summary>
        public Tuple<bool, TreeItem> MoveItemDown()
        {
            if (this.Parent != null && this.Parent.Childern != null && this.Parent.Childern.Count - 1 > this.Parent.Childern.IndexOf(this))
            {
                // Stops the last input from moving down into the outputs. Outputs need no such
                // check, because they already end Childern.
                if (IsInputNotOutput && this.Parent.Childern.IndexOf(this) >= this.Parent.InputPins.Count - 1)
                {
                    return new Tuple<bool, TreeItem>(false, null);
                }
                int index = this.Parent.Childern.IndexOf(this);
                int index2 = this.Parent.Childern.IndexOf(this) + 1;
                var nextTool = this.Parent.Childern[index2];
                this.Parent.Childern.Move(index, index2);
                this.Index++;
                nextTool.Index--;
                if(IsInputNotOutput)
                {
                    // These flag updates give the pin its final state early.
                    // InitItemListMoveStatus below recomputes the whole list whenever the pin is
                    // found in its list.
                    if(this.Index==this.Parent.InputPins.Count-1)
                    {
                        this.EnableMoveDown = false;
                    }
                }
                if (!IsInputNotOutput)
                {
                    if (this.Index == this.Parent.OutputPins.Count - 1)
                    {
                        this.EnableMoveDown = false;
                    }
                }
                this.EnableMoveUp = true;
                if (this.IsInputNotOutput)
                {
                    if (this.Parent.InputPins.Contains(this))
                    {
                        this.Parent.InputPins.Remove(this);
                        this.Parent.InputPins.Insert(index2, this);
                        InitItemListMoveStatus(this.Parent.InputPins);
                    }
                }
                else
                {
                    if (this.Parent.OutputPins.Contains(this))
                    {
                        this.Parent.OutputPins.Remove(this);
                        // The same input-count offset as in MoveItemUp converts the Childern
                        // position into an OutputPins position.
                        this.Parent.OutputPins.Insert(index2 - this.Parent.InputPins.Count, this);
                        InitItemListMoveStatus(this.Parent.OutputPins);
                    }
                }
                return new Tuple<bool, TreeItem>(true, nextTool);
            }
            return new Tuple<bool, TreeItem>(false, null);
        }
        /// <summary>
        /// Looks up the link text again from IsInputNotOutput, using the same keys as that
        /// property's setter, so the button text follows whatever LanguageManage currently returns.
        /// </summary>
        public void RefreshContent()
        {
            this.LinkButtonText = IsInputNotOutput ? BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("ToolBlock_ContextMenu_LinkFrom") : BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("ToolBlock_ContextMenu_LinkTo");
        }

        /// <summary>
        /// Puts the move-in indicator on the last child, or on this node itself when it has no
        /// children.
        /// </summary>
        public void ShowMoveToolLine(bool show)
        {
            if (Childern.Count > 0)
            {
                this.Childern[this.Childern.Count - 1].IsAbleToMoveIn = show;
            }
            else
            {
                IsAbleToMoveIn = show;
            }
        }
        #endregion
    }
}
