/*
 * Binds the bindable property of one placed control to a tag of the tool block. The property is
 * the one the model's GetBindingSourceName reads (Text, Tool, Content, Source, Flag, PointCloud).
 * The tags are the tree of BindingTagViewModel nodes of BasaltToolBlock: a tool node stands for the
 * tool itself, a pin node for one input or output value. Tags whose value does not fit the property
 * are shown disabled and cannot be chosen. A result control bound to a tool also follows the
 * tool's DataUpdatedFlag, so it redraws after every run.
 */
using System.Collections;
using System.Windows;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Editor.VisualDesigner.Utilities;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI.PropertyGrid
{
    /// <summary>
    /// SetupBindingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetupBindingWindow : Window
    {
        private readonly BasaltVisualModel visualModel;
        private readonly string propertyName;
        private readonly System.Type propertyType;
        private IEnumerable dataBindingSource;

        public SetupBindingWindow(BasaltVisualModel visualModel)
        {
            InitializeComponent();
            this.visualModel = visualModel;
            this.propertyName = GetBindingPropertyName(visualModel);
            this.propertyType = propertyName == null ? null : DPUtils.GetDependencyProperty(visualModel.ComponentType, propertyName)?.PropertyType;
        }

        /// <summary>
        /// The tags to choose from; setting it marks each tag enabled when it fits the property.
        /// </summary>
        public IEnumerable DataBindingSource
        {
            get => dataBindingSource;
            set
            {
                dataBindingSource = value;
                if (value != null)
                {
                    foreach (BindingTagViewModel tag in value)
                        UpdateEnabled(tag);
                }
                TagTreeView.ItemsSource = value;
            }
        }

        private static string GetBindingPropertyName(BasaltVisualModel model)
        {
            switch (model)
            {
                case TextBoxVisualModel _: return "Text";
                case ShowToolWindowButtonVisualModel _: return "Tool";
                case ContentControlVisualModel _: return "Content";
                case ResultControlVisualModel _: return "Tool";
                case ImageDisplayControlVisualModel _: return "Source";
                case BoolLampVisualModel _: return "Flag";
                case PointCloudDisplayControlVisualModel _: return "PointCloud";
                default: return null;
            }
        }

        private bool IsTagFit(BindingTagViewModel tag)
        {
            if (propertyType == null)
                return false;
            if (tag.Tool != null)
                return propertyType.IsAssignableFrom(typeof(ITool));
            if (tag.Type == null)
                return false;
            return propertyType == typeof(object) || propertyType == typeof(string) || propertyType.IsAssignableFrom(tag.Type);
        }

        private void UpdateEnabled(BindingTagViewModel tag)
        {
            tag.IsEnabled = IsTagFit(tag);
            foreach (var child in tag.Childrens)
                UpdateEnabled(child);
        }

        private void OnClick_OK(object sender, RoutedEventArgs e)
        {
            if (TagTreeView.SelectedItem is not BindingTagViewModel tag || !tag.IsEnabled)
                return;

            visualModel.AddPropertyBinding(new PropertyBinding(tag.Tag, propertyName, PropertyBindingMode.OneWay, tag.Tool != null ? typeof(ITool) : tag.Type));
            if (visualModel is ResultControlVisualModel)
            {
                visualModel.AddPropertyBinding(new PropertyBinding(tag.Tag + ".DataUpdatedFlag", "DataUpdated", PropertyBindingMode.OneWay, typeof(bool)));
            }
            DialogResult = true;
        }
    }
}
