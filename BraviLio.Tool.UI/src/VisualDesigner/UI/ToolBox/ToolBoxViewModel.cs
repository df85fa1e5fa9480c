/*
 * Builds a fixed, two-group control palette for binding. The view model's constructor creates two
 * named providers, each holding an ordered list of nodes that pair a display name with a model
 * Type. The Name and Title setters raise PropertyChanged on every assignment, even when the value
 * is unchanged, so bound views refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ToolBox
{
    public class ToolboxNode : INotifyPropertyChanged
    {
        private string name;

        public ToolboxNode(System.Type type, string name)
        {
            this.Name = name;
            Type = type;
        }

        /// <summary>
        /// The display name falls back to the type's short name, so typeof(ButtonVisualModel)
        /// yields "ButtonVisualModel". A null type throws NullReferenceException.
        /// </summary>
        public ToolboxNode(System.Type type)
        {
            this.Name = type.Name;
            Type = type;
        }

        public string Name
        {
            get => this.name;
            set
            {
                this.name = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }

        /// <summary>
        /// Type raises no change notification, so reassigning it after binding does not update
        /// views.
        /// </summary>
        public System.Type Type { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class ToolboxNodeProvider : INotifyPropertyChanged
    {
        private string name;

        public ToolboxNodeProvider(string name)
        {
            this.Name = name;
        }

        public string Name
        {
            get => this.name;
            set
            {
                this.name = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The collection is get-only, so a provider never lacks a list. Entries added later still
        /// notify bound views through the collection itself.
        /// </summary>
        public ObservableCollection<ToolboxNode> Nodes { get; } = new();
    }

    public class ToolBoxViewModel : INotifyPropertyChanged
    {
        private string title;

        /// <summary>
        /// The order of the Add calls fixes the order of groups and entries, since each
        /// ObservableCollection keeps insertion order.
        /// </summary>
        public ToolBoxViewModel()
        {
            var commonToolboxNodeProvider = new ToolboxNodeProvider("Common Controls");
            commonToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(ButtonVisualModel), "Button"));
            commonToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(LabelVisualModel), "Label"));
            commonToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(TextBoxVisualModel), "TextBox"));
            commonToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(BoolLampVisualModel), "BoolLamp"));
            this.Providers.Add(commonToolboxNodeProvider);

            var visionToolboxNodeProvider = new ToolboxNodeProvider("Vision++ Controls");
            visionToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(ResultControlVisualModel), "ResultControl"));
            visionToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(ImageDisplayControlVisualModel), "ImageDisplayControl"));
            visionToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(PointCloudDisplayControlVisualModel), "PointCloudDisplayControl"));
            visionToolboxNodeProvider.Nodes.Add(new ToolboxNode(typeof(ShowToolWindowButtonVisualModel), "ShowToolWindowButton"));
            this.Providers.Add(visionToolboxNodeProvider);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get => this.title;
            set
            {
                this.title = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Title"));
            }
        }

        /// <summary>
        /// The initializer runs before the constructor body, so the Add calls above find a list.
        /// Assigning a new collection raises no PropertyChanged, so bound views keep the old one.
        /// </summary>
        public ObservableCollection<ToolboxNodeProvider> Providers { get; set; } = new();
    }
}
