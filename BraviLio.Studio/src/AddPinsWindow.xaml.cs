/*
 * Builds a tree from the tool object by reflection. Only properties that carry PinTypeAttribute
 * are used, and the code recurses into nested objects, structs, arrays and List<T> elements. The
 * tree is bound to the TreeView. Once the tree exists, each node's pin direction is pushed down
 * from its parent. Clicking a node's text walks its Parent chain into a dotted path and enables
 * only the buttons its direction allows. A button press either adds a new pin through the
 * TreeItem's command (and to ToolBase pin lists) or, when that path is already a pin, offers to
 * rename it.
 */
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BraviLio.Studio
{
    /// <summary>
    /// AddPinsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddPinsWindow : Window
    {
        /// <summary>
        /// Holds at most one root node, or none when the tool has no marked properties; it is the
        /// TreeView's ItemsSource.
        /// </summary>
        private ObservableCollection<PinsViewModel> _properties;//属性集合

        /// <summary>
        /// Tool whose runtime type is reflected and whose InputPins and OutputPins are checked for
        /// name clashes and extended.
        /// </summary>
        private ITool _tool;

        /// <summary>
        /// Caller's tree node whose InputPins, OutputPins and add commands receive new pins;
        /// AddPinBtn_Click does nothing while it is null.
        /// </summary>
        private TreeItem _viewModel;
        public AddPinsWindow(ITool tool, TreeItem model)
        {
            InitializeComponent();
            _tool = tool;
            _viewModel = model;
            _properties = new ObservableCollection<PinsViewModel>();
            // Reflects over the runtime type, so marked properties of derived tool classes are
            // included; a null result means no marked property was found, and the tree stays
            // empty.
            PinsViewModel result = TraversalProperties(_tool.GetType(), _tool);//1、把类解析到集合中
            if (result != null)
            {
                // Must run after the whole tree exists, because it walks Childern top-down and
                // needs every level in place to push directions into it.
                TraversalPinType(result);//2、把自定义的pintype 引脚类型赋值到对应的属性上--
                result.TextName = tool.Name;
                // The root's Path is the tool name; the click handler drops this first segment, so
                // pin paths start at a top-level property.
                result.Path = result.TextName;
                _properties.Add(result);
            }
            Tree.ItemsSource = _properties;

        }

        #region 属性解析成TreeView数据
        /// <summary>
        /// Dotted path of the last clicked node, e.g. "Result.Count" or "Points.Item[2].X"; empty
        /// when the root node was clicked.
        /// </summary>
        string _pinPath;//AddPin 按钮获取 的点击到的引脚的路径

        /// <summary>
        /// 解析属性类
        /// </summary>
        /// <param name="classTemplate">类基本特征</param>
        /// <param name="targetObj">属性值</param>
        /// <returns>返回属性集合</returns>
        private PinsViewModel TraversalProperties(Type classTemplate, object targetObj)
        {
            //集合为空时
            if (null == classTemplate || targetObj == null)
            {
                // A null target ends the recursion, e.g. for a nested object property whose value
                // is null; callers treat null as "no marked children".
                return null;
            }
            // Created lazily, so a type with no marked properties yields null rather than an empty
            // node.
            PinsViewModel result = null;
            //获取所有公共属性 这里只获取公有的属性，如果需要获取函数，Field等可以通过Reflection进行获取；
            foreach (var propertyTemp in classTemplate.GetProperties())
            {
                // 拿到属性集合后，通过 GetProperty方法，继续判断下一个属性。
                PropertyInfo proper = classTemplate.GetProperty(propertyTemp.Name);
                // 如果没有获取，或者属性的类型是类本身，则跳过
                if (proper == null || proper.PropertyType.Equals(classTemplate))
                {
                    // Skipping properties whose type is the declaring type itself stops a direct
                    // self-reference from recursing without end.
                    continue;
                }
                //过滤出属性类和值的内容
                var PinTypeAttribute = proper.GetCustomAttribute(typeof(PinTypeAttribute), true);
                // Only properties marked with PinTypeAttribute, inherited marks included through
                // the true flag, become nodes; all others are ignored.
                if (PinTypeAttribute != null)
                {
                    PinsViewModel model = new PinsViewModel();
                    //新建递归的树结构，就是每个集合的属性值只有两个属性属性名和属性值
                    if (result == null)
                    {
                        result = new PinsViewModel();
                        // Childern is created together with the container, so every level that is
                        // returned has a list ready for the Add calls below.
                        result.Childern = new ObservableCollection<PinsViewModel>();
                    }

                    //只要出现数组或者 复杂的对象或值类型（如结构体），就进行递归
                    if ((proper.PropertyType.IsArray
                            || (proper.PropertyType.IsClass && !proper.PropertyType.IsGenericType && !proper.PropertyType.Equals(typeof(string)) && !proper.PropertyType.IsValueType)
                            || (proper.PropertyType.IsValueType && !proper.PropertyType.IsPrimitive && !proper.PropertyType.IsEnum)))
                    {
                        //获取此属性的值
                        object value = proper.GetValue(targetObj, null);
                        // Recurses into the nested value; when its type has marked properties,
                        // that returned container itself becomes this property's node, and its
                        // children already point to it as Parent.
                        PinsViewModel temp = TraversalProperties(proper.PropertyType, value);
                        if (temp != null)
                        {
                            model = temp;
                        }
                        // A null value shows e.g. "Roi <Box>  = null"; a non-null object shows
                        // only "Roi<Box>", with its marked members as children.
                        if (value == null)
                        {
                            TransformTreeItemTextName(model, proper.Name, proper.PropertyType, "null");
                        }
                        else
                        {
                            TransformTreeItemTextName(model, proper.Name, proper.PropertyType);
                        }
                        // Path holds only this property's own name; full paths are rebuilt later
                        // in the click handler by walking Parent links.
                        model.Path = proper.Name;
                        model.Parent = result;
                        model.Type = proper.PropertyType;
                        result.Childern.Add(model);
                    }
                    //如果属性是泛型类集合类List<>，则继续递归
                    else if (proper.PropertyType.IsGenericType && (proper.PropertyType.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        if (targetObj != null)
                        {
                            //要递归的属性泛型list<>集合
                            var itemCollection = new ObservableCollection<PinsViewModel>();
                            // The list node is added before its elements, so it appears even for
                            // an empty list; its Childern collection is filled in place
                            // afterwards.
                            TransformTreeItemTextName(model, proper.Name, proper.PropertyType);
                            model.Path = proper.Name;
                            model.Parent = result;
                            model.Type = proper.PropertyType;
                            result.Childern.Add(model);
                            model.Childern = itemCollection;
                            //判断如果不为空且是集合则进行循环
                            var enumerable = proper.GetValue(targetObj, null) as IEnumerable;
                            if (enumerable != null)
                            {
                                // Elements are read by index, so each child gets an Item[i]
                                // segment; e.g. the third element of Points becomes
                                // Points.Item[2].
                                if (enumerable is IList list)
                                {
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        // Recurses with T from List<T>; for primitives, strings or
                                        // types without marked properties this returns null, and
                                        // the element becomes a leaf below.
                                        PinsViewModel item = TraversalProperties(proper.PropertyType.GetGenericArguments()[0], list[i]);

                                        if (item != null)
                                        {
                                            // Item[i] replaces a property name as this node's path
                                            // segment, so a member of an element reads like
                                            // Points.Item[0].X.
                                            item.Path = $"Item[{i}]";
                                            item.Parent = model;
                                            item.Type = proper.PropertyType.GetGenericArguments()[0];
                                            if (list[i] != null)
                                            {
                                                TransformTreeItemTextName(item, $"Item[{i}]", item.Type);
                                            }
                                            else
                                            {
                                                TransformTreeItemTextName(item, $"Item[{i}]", item.Type, "null");
                                            }
                                            itemCollection.Add(item);
                                        }
                                        else
                                        {
                                            //不是类就是值
                                            PinsViewModel itemModel = new PinsViewModel();
                                            object value = list[i];
                                            // Leaf elements show their ToString text, or "null";
                                            // e.g. a List<int> holding 5 at index 0 shows "Item[0]
                                            // <Int32>  = 5".
                                            value = value == null ? "null" : value.ToString();
                                            itemModel.Path = $"Item[{i}]";
                                            itemModel.Parent = model;
                                            itemModel.Type = proper.PropertyType.GetGenericArguments()[0];
                                            TransformTreeItemTextName(itemModel, $"Item[{i}]", itemModel.Type, $"{value}");
                                            itemCollection.Add(itemModel);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (enumerable == null)
                                {
                                    model.Path = proper.Name;
                                    TransformTreeItemTextName(model, proper.Name, proper.PropertyType, "null");
                                }

                            }
                        }
                    }
                    //是值类型则直接给属性赋值
                    else
                    {
                        if (targetObj != null)
                        {
                            object value = proper.GetValue(targetObj, null);
                            // Example: Threshold = 128 of type Int32 ends up as "Threshold <Int32>
                            // = 128"; generic types other than List<> also land here and show
                            // their ToString text.
                            value = value == null ? "null" : value.ToString();
                            model.TextName = $"{proper.Name}" + $" = {value} ";
                            TransformTreeItemTextName(model, proper.Name, proper.PropertyType, $"{value}");
                        }
                        else
                        {
                            TransformTreeItemTextName(model, proper.Name, proper.PropertyType);
                        }
                        model.Path = proper.Name;
                        model.Parent = result;
                        result.Childern.Add(model);
                    }

                    //给model类型赋值
                    var PinsAttribute = PinTypeAttribute as PinTypeAttribute;
                    // GetCustomAttribute was asked for PinTypeAttribute, so this cast succeeds and
                    // every node gets the attribute's own PinType and the declared property type;
                    // TraversalPinType adjusts the directions later.
                    if (PinsAttribute != null)
                    {
                        model.PinType = PinsAttribute.PinType;
                        model.Type = proper.PropertyType;
                    }
                }
            }
            // Returns the container whose Childern are this level's marked properties; the caller
            // sets its TextName, Path, Parent and Type.
            return result;
        }
        #endregion

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 查找点击的项数据
            if (e.OriginalSource is TextBlock textBlock)
            {
                // The node comes from the DataContext that the HierarchicalDataTemplate gives each
                // TextBlock.
                PinsViewModel pins = textBlock.DataContext as PinsViewModel;
                if (pins != null && !string.IsNullOrEmpty(pins.Path))
                {
                    // Input nodes allow only Add Input, Output nodes only Add Output, Both allows
                    // neither button, and any other value enables both.
                    if (pins.PinType == PinType.Input)
                    {
                        OutputBtn.IsEnabled = false;
                        InputBtn.IsEnabled = true;
                    }
                    else if (pins.PinType == PinType.Output)
                    {
                        InputBtn.IsEnabled = false;
                        OutputBtn.IsEnabled = true;
                    }
                    else if (pins.PinType == PinType.Both)
                    {
                        OutputBtn.IsEnabled = false;
                        InputBtn.IsEnabled = false;
                    }
                    else
                    {
                        OutputBtn.IsEnabled = true;
                        InputBtn.IsEnabled = true;
                    }
                    List<string> pinPath = new List<string>();

                    pinPath.Add(pins.Path);
                    //挨个把上级提取出来，把上级的名字本身都变为属性的根路径
                    while (pins.Parent != null)
                    {
                        // An ancestor with a null Path adds an empty segment instead of failing
                        // the join.
                        pinPath.Add(pins.Parent.Path ?? "");
                        pins = pins.Parent;
                    }
                    //逆置字符串，把根目录及上级物体移除，得到的就是用.拼接的路径
                    pinPath.Reverse();
                    // Drops the root segment, the tool name. Example: Count under Result under
                    // tool Blob1 gives [Count, Result, Blob1], reversed [Blob1, Result, Count],
                    // joined "Result.Count".
                    pinPath.RemoveRange(0, 1);
                    _pinPath = string.Join(".", pinPath.ToArray());
                    // The path also pre-fills the pin name, which the user may edit before
                    // pressing a button.
                    PinNameText.Text = _pinPath;
                    // Clicking the root leaves an empty path, so both buttons are disabled
                    // whatever its PinType.
                    if (string.IsNullOrEmpty(PinNameText.Text))
                    {
                        OutputBtn.IsEnabled = false;
                        InputBtn.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// 编辑输入引脚的名字
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="pin"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool EditInputPinName(ITool tool, ToolPin pin, string name)
        {
            // TextUtil name rules apply only to FakePropertyTool tools; other tools skip this
            // check.
            if (tool is FakePropertyTool && !TextUtil.CheckIfStringIsValid(name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                return false;
            }
            // Names must be unique among the tool's input pins by exact, case-sensitive
            // comparison, so renaming a pin to its current name is refused as well.
            if (tool.InputPins.Any(d => d.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                return false;
            }

            // Returns false for a null pin, so true means the pin object was actually renamed.
            if (pin != null)
            {
                pin.Name = name;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 编辑输出引脚名称
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="pin"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool EditOutputPinName(ITool tool, ToolPin pin, string name)
        {
            // Same rules as EditInputPinName, checked against the tool's OutputPins.
            if (tool is FakePropertyTool && !TextUtil.CheckIfStringIsValid(name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                return false;
            }
            if (tool.OutputPins.Any(d => d.Name == name))
            {
                MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                return false;
            }
            if (pin != null)
            {
                pin.Name = name;
                return true;
            }
            return false;
        }
        //点击AddPin按钮把选中的点添加到节点上
        private void AddPinBtn_Click(object sender, RoutedEventArgs e)
        {
            // Needs a clicked node: the TextBox text becomes the pin name and _pinPath becomes the
            // bound property path.
            if (_viewModel == null || string.IsNullOrEmpty(_pinPath) || string.IsNullOrEmpty(PinNameText.Text))
                return;
            TreeItem treeItem = new TreeItem(true, false) { TextName = PinNameText.Text, Path = _pinPath };
            //这里从树的选择属性里获取当前选中属性的类型
            var pins = Tree.SelectedItem as PinsViewModel;
            if (pins != null && !string.IsNullOrEmpty(pins.TextName))
            {
                //把输入传来的数据作为treeitem 传给 addpin 输出
                treeItem.PinType = pins.Type ?? typeof(object);
            }

            //判断是加入输出
            if (sender is Button button && button.Tag.Equals("OutPut"))
            {
                // Only the Output button's Tag "OutPut" leads here; any other sender takes the
                // input branch.
                treeItem.IsOutput = true;
                treeItem.IsInputNotOutput = false;
                if (_tool is FakePropertyTool && !TextUtil.CheckIfStringIsValid(treeItem.TextName))
                {
                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                    return;
                }
                // The name clash is checked before the path check, so renaming an existing pin to
                // a name already in use is refused too.
                if (_tool.OutputPins.Any(pin => pin.Name == treeItem.TextName))
                {
                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                    return;
                }
                // Existing pins are matched by path on the TreeItem, so each property path is
                // exposed at most once per direction.
                if (!_viewModel.OutputPins.Any(x => x.Path == _pinPath))
                {
                    // The command updates the TreeItem; only ToolBase tools also get the ToolPin
                    // added to their own list.
                    _viewModel?.AddOutPutPropertyCommand?.Execute(treeItem);
                    if (_tool is ToolBase toolBase)
                    {
                        toolBase.OutputPins.Add(new ToolPin(treeItem.TextName, treeItem.Path));
                    }
                }
                else
                {
                    // Pressing OK renames the pin already bound to this path to the typed name
                    // instead of adding a second pin.
                    var result = MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_ErrorMsg_ExistedPin"), "", MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        ToolPin toolPin = _tool.OutputPins.FirstOrDefault(x => x.Path == _pinPath);
                        var treeItemfind = _viewModel.OutputPins.FirstOrDefault(x => x.Path == _pinPath);
                        // Both the tool's ToolPin and the TreeItem's entry must be found; the tree
                        // text is copied from the renamed ToolPin, so the two stay in step.
                        if (toolPin != null && treeItemfind != null && EditOutputPinName(_tool, toolPin, treeItem.TextName))
                        {
                            treeItemfind.TextName = toolPin.Name;
                        }
                    }
                }
            }
            else  //否则就是加入输入
            {
                // Mirrors the output branch, using InputPins, EditInputPinName and
                // AddInPutPropertyCommand.
                treeItem.IsOutput = false;
                treeItem.IsInputNotOutput = true;
                if (_tool is FakePropertyTool && !TextUtil.CheckIfStringIsValid(treeItem.TextName))
                {
                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg3"));
                    return;
                }
                if (_tool.InputPins.Any(pin => pin.Name == treeItem.TextName))
                {
                    MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_Pin_ErrorMsg2"));
                    return;
                }
                if (!_viewModel.InputPins.Any(x => x.Path == _pinPath))
                {
                    _viewModel?.AddInPutPropertyCommand?.Execute(treeItem);
                    if (_tool is ToolBase toolBase)
                    {
                        toolBase.InputPins.Add(new ToolPin(treeItem.TextName, treeItem.Path));
                    }
                }
                else
                {
                    var result = MessageBox.Show(LanguageManage.GetString("ToolBlock_ContextMenu_Rename_ErrorMsg_ExistedPin"), "", MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        ToolPin toolPin = _tool.InputPins.FirstOrDefault(x => x.Path == _pinPath);
                        var treeItemfind = _viewModel.InputPins.FirstOrDefault(x => x.Path == _pinPath);
                        if (toolPin != null && treeItemfind != null && EditInputPinName(_tool, toolPin, treeItem.TextName))
                        {
                            treeItemfind.TextName = toolPin.Name;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// 重新确定属性名字
        /// </summary>
        /// <param name="item">树子集合</param>
        /// <param name="name">属性路径用不上</param>
        /// <param name="type">属性类型</param>
        /// <param name="value">值</param>
        private void TransformTreeItemTextName(PinsViewModel item, string name, Type type, string value = null)
        {
            //判断如果属性的类型为空则赋值为对象类型，这样不会影响后续逻辑
            if (type == null)
            {
                // A null type falls back to object, so type.Name below cannot fail.
                type = typeof(object);
            }
            // A null or empty value leaves out the value part, e.g. "Count<Int32>"; otherwise
            // "Count <Int32>  = 5". Generic types show their raw name, such as List`1.
            if (string.IsNullOrEmpty(value))
            {
                item.TextName = name + "<" + type.Name + ">";
            }
            else
            {
                item.TextName = name + " <" + type.Name + ">" + "  = " + value;
            }
        }
        /// <summary>
        /// 遍历属性的引脚把属性引脚赋值上
        /// </summary>
        /// <param name="item"></param>
        private void TraversalPinType(PinsViewModel item)
        {
            // Walks top-down: the parent's already adjusted direction is pushed into each child
            // before that child's own children are visited.
            foreach (var child in item.Childern)
            {
                //如果父类型为空，则子类遍历到子类型结束，避免自定义继承 pintype 类的类型 把他自己的pintype种类过滤掉
                if (item.PinType != PinType.None)
                {
                    // A parent marked Both makes every descendant Both, which disables both
                    // buttons for all of them.
                    if (item.PinType == PinType.Both)
                    {
                        child.PinType = item.PinType;
                    }
                    //如果父类型为输入  则改变子类型为两者，避免自定义继承 pintype 类的类型 把他自己的pintype种类过滤掉
                    //子类型也等于2则改变子类型为3
                    if (item.PinType == PinType.Input)
                    {
                        // Under an Input parent, a child marked Output becomes Both; any other
                        // child becomes Input.
                        if (child.PinType == PinType.Output)
                        {
                            child.PinType = PinType.Both;
                        }
                        else
                        {
                            child.PinType = PinType.Input;
                        }
                    }
                    else if (item.PinType == PinType.Output)
                    {
                        // Mirror rule under an Output parent: an Input child becomes Both, and any
                        // other child becomes Output.
                        if (child.PinType == PinType.Input)
                        {
                            child.PinType = PinType.Both;
                        }
                        else
                        {
                            child.PinType = PinType.Output;
                        }
                    }
                }
                // Children of a parent whose PinType is None keep their own marks and then pass
                // those marks further down.
                if (child.Childern.Count > 0)
                {
                    TraversalPinType(child);
                }
            }
        }
    }
}
