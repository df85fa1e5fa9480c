/*
 * Describes one node in a tree of bindable tool tags. Each node has a display title, the tag
 * string used for binding, an optional value type and a flag for whether it is an output. Nodes
 * nest through Childrens, and every property raises PropertyChanged so a bound tree view updates
 * as values change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    public class BindingTagViewModel : INotifyPropertyChanged
    {
        string title;
        string tag;
        private bool isOutput;
        private ITool tool;
        private bool isEnabled = true;
        private Type type;

        /// <summary>
        /// Starts as an empty collection, so children can be added without a null check.
        /// </summary>
        public ObservableCollection<BindingTagViewModel> Childrens { get; init; } =
            new ObservableCollection<BindingTagViewModel>();
        /// <summary>
        /// A node for a tool: the name serves as both title and tag, while IsOutput and Type keep
        /// their defaults.
        /// </summary>
        public BindingTagViewModel(string name, ITool tool)
        {
            Title = name;
            Tag = name;
            Tool = tool;
        }
        public BindingTagViewModel(string name, string tag, Type type = null)
        {
            Title = name;
            Tag = tag;
            Type = type;
        }

        public BindingTagViewModel(string name, string tag, bool isOutput, Type type = null)
        {
            Title = name;
            Tag = tag;
            IsOutput = isOutput;
            Type = type;
        }

        /// <summary>
        /// Unlike SetProperty in BasaltVisualModel, these setters raise PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public string Title { get => title; set { title = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title))); } }
        public string Tag { get => tag; set { tag = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Tag))); } }
        public bool IsOutput { get => isOutput; set { isOutput = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsOutput))); } }
        public ITool Tool { get => tool; set { tool = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Tool))); } }
        public bool IsEnabled { get => isEnabled; set { isEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled))); } }
        public Type Type { get => type; set { type = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Type))); } }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
