/*
 * Each instance is one node of a toolbox tree, holding a display name, tooltip, tag, icon, an
 * optional command and a list of child nodes in Tools. The constructors differ only in which of
 * these they take and which default to the tool name. IsExpanded, IsSelected and ToolCommand go
 * through GetProperty/SetProperty, so changes to them are announced to bindings. The other
 * properties are plain and announce nothing when reassigned.
 */
using System.Collections.Generic;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Studio.ViewModel
{
    public class ToolBoxViewModel : ObservableObject
    {
        /// <summary>
        /// Starts at -1 until a caller assigns an index.
        /// </summary>
        public int InsertIndex { get; set; } = -1;
        public ToolBoxViewModel(string toolName, string icon)
        {
            // The chained assignment copies the name into tooltip and tag. For example, ("Blob",
            // "b.png") gives "Blob" for all three, with no command and IsParent false.
            ToolTip = Tag = ToolName = toolName;
            Icon = icon;
            Tools = new List<ToolBoxViewModel>();
            IsExpanded = false;
        }
        public ToolBoxViewModel(ICommand command, string toolName, string icon, bool isparent = false)
        {
            ToolCommand = command;
            // The name again doubles as tooltip and tag, so only the command and parent flag are
            // added.
            ToolTip = Tag = ToolName = toolName;
            Icon = icon;
            Tools = new List<ToolBoxViewModel>();
            IsExpanded = false;
            IsParent = isparent;
        }
        public ToolBoxViewModel(ICommand command, string toolName, string toolTip, string icon, bool isparent = false)
        {
            ToolCommand = command;
            ToolTip = toolTip;
            // The tooltip is supplied on its own here, while the tag still follows the name.
            ToolName = Tag = toolName;
            Icon = icon;
            Tools = new List<ToolBoxViewModel>();
            IsExpanded = false;
            IsParent = isparent;
        }
        public ToolBoxViewModel(ICommand command, string toolName, string toolTip, string tag, string icon, bool isparent = false)
        {
            ToolCommand = command;
            ToolTip = toolTip;
            ToolName = toolName;
            Icon = icon;
            Tag = tag;
            Tools = new List<ToolBoxViewModel>();
            IsExpanded = false;
            IsParent = isparent;
        }
        /// <summary>
        /// A fresh empty list is created in every constructor, so children can be added without a
        /// null check.
        /// </summary>
        public List<ToolBoxViewModel> Tools { get; set; }
        public string ToolName { get; set; }
        public string ToolTip { get; set; }
        public string Tag { get; set; }
        public string Icon { get; set; }
        public bool IsParent { get; set; }
        /// <summary>
        /// Every constructor starts the node collapsed.
        /// </summary>
        public bool IsExpanded
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }
        public bool IsSelected
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }
        public ICommand ToolCommand
        {
            get => GetProperty<ICommand>();
            set => SetProperty(value);
        }
    }
}
