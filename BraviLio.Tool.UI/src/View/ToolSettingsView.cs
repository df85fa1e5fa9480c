/*
 * The settings view shared by the tools whose settings view model has no view of its own
 * (ToolSettings picks the view model and its description). On the left one row per setting the
 * view model exposes as a public read-write property: a check box for bool, a combo box for an
 * enum, a combo box fed from the view model's list for a property the description names, a text
 * box otherwise; then one button per command. Visibility members are the view's own state and get
 * no row; over a tool itself (no view model), only the settings its own class declares. A caption
 * is the language dictionaries' string for the property name where that key exists, else the
 * name. Lists the tool's run reads are edited in tables (CreateTable). On the right the tool's
 * result control (DefaultResultControlFactory), placed as ImageConvertToolControl places its own.
 * Values go through the view model's setters to the tool; after a run the view model reads the
 * tool again.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;

namespace BraviLio.Tool.UI.View
{
    public class ToolSettingsView : BaseToolView
    {
        private readonly object _viewModel;

        /// <param name="lists">"IndexProperty=ListMember" pairs apart by spaces</param>
        public ToolSettingsView(ITool tool, object viewModel, string lists) : base(tool)
        {
            _viewModel = viewModel;
            DataContext = viewModel;
            Fields = CreateFields(viewModel, lists);
            ResultControl = new DefaultResultControlFactory().GetResultControl(tool);
            if (ResultControl != null)
                ResultPanel.Children.Add(ResultControl);

            var fieldsScroll = new ScrollViewer { Content = Fields, Width = 320, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            var root = new DockPanel();
            DockPanel.SetDock(fieldsScroll, Dock.Left);
            root.Children.Add(fieldsScroll);
            root.Children.Add(ResultPanel);
            Content = root;
        }

        public StackPanel Fields { get; }

        /// <summary>
        /// Holds the result control; sub-controls of the result view go in here too.
        /// </summary>
        public DockPanel ResultPanel { get; } = new DockPanel();

        public BaseResultControl ResultControl { get; }

        public override async void RunAsync()
        {
            await Tool.RunAsync();
            (_viewModel as IDataUpdate)?.Update();
        }

        /// <summary>
        /// One row per setting and one button per command of the view model (see the top of the file).
        /// </summary>
        public static StackPanel CreateFields(object viewModel, string lists = "")
        {
            var listOf = lists.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('=')).ToDictionary(pair => pair[0], pair => pair[1]);
            var panel = new StackPanel();
            foreach (var property in viewModel.GetType().GetProperties())
            {
                if (viewModel is ITool && property.DeclaringType != viewModel.GetType())
                    continue;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var binding = new Binding(property.Name) { Source = viewModel };
                var caption = Application.Current?.TryFindResource(property.Name) as string ?? property.Name;
                if (typeof(ICommand).IsAssignableFrom(type))
                {
                    var button = new Button { Content = caption, Margin = new Thickness(2) };
                    button.SetBinding(ButtonBase.CommandProperty, binding);
                    panel.Children.Add(button);
                    continue;
                }
                if (property.SetMethod?.IsPublic != true || type == typeof(Visibility))
                    continue;

                Control field;
                if (type == typeof(bool))
                    field = Bind(new CheckBox(), ToggleButton.IsCheckedProperty, binding);
                else if (type.IsEnum)
                    field = Bind(new ComboBox { ItemsSource = Enum.GetValues(type).Cast<object>().Distinct().ToList() }, Selector.SelectedItemProperty, binding);
                else if (listOf.TryGetValue(property.Name, out var list))
                    field = ListField(viewModel, property, list, binding);
                else if (type.IsPrimitive || type == typeof(string))
                    field = Bind(new TextBox(), TextBox.TextProperty, binding);
                else
                    continue;

                var row = new DockPanel { Margin = new Thickness(2) };
                var label = new TextBlock { Text = caption, Width = 150 };
                DockPanel.SetDock(label, Dock.Left);
                row.Children.Add(label);
                row.Children.Add(field);
                panel.Children.Add(row);
            }
            return panel;
        }

        /// <summary>
        /// A combo box over the view model's list ("List", or "List.Member" to show that member of
        /// each item): an int property is the selected index; any other takes the selected item,
        /// found again by its ID, because the view model builds its list anew on Update.
        /// </summary>
        private static Control ListField(object viewModel, PropertyInfo property, string list, Binding binding)
        {
            var parts = list.Split('.');
            var combo = new ComboBox { ItemsSource = (IEnumerable)(viewModel.GetType().GetField(parts[0])?.GetValue(viewModel) ?? viewModel.GetType().GetProperty(parts[0])?.GetValue(viewModel)) };
            combo.DisplayMemberPath = parts.ElementAtOrDefault(1);
            if (property.PropertyType == typeof(int))
                return Bind(combo, Selector.SelectedIndexProperty, binding);
            combo.SelectedValuePath = "ID";
            combo.SetBinding(Selector.SelectedValueProperty, new Binding(property.Name + ".ID") { Source = viewModel, Mode = BindingMode.OneWay });
            combo.SelectionChanged += (sender, e) =>
            {
                if (combo.SelectedItem != null)
                    property.SetValue(viewModel, combo.SelectedItem);
            };
            return combo;
        }

        /// <summary>
        /// A table of the rows, one column per named member; without edited, or for "ID" and
        /// "Name", read-only. edited gets the index of a row whose cell was changed.
        /// </summary>
        public static DataGrid CreateTable(IEnumerable rows, Action<int> edited, params string[] columns)
        {
            var table = new DataGrid { ItemsSource = rows, AutoGenerateColumns = false, CanUserAddRows = false, MaxHeight = 200 };
            foreach (var column in columns)
                table.Columns.Add(new DataGridTextColumn { Header = column, Binding = new Binding(column) { NotifyOnSourceUpdated = true }, IsReadOnly = edited == null || column is "ID" or "Name" });
            table.AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>((sender, e) =>
                edited?.Invoke(table.Items.IndexOf((e.TargetObject as FrameworkElement)?.DataContext))));
            return table;
        }

        private static Control Bind(Control field, DependencyProperty property, Binding binding)
        {
            field.SetBinding(property, binding);
            return field;
        }
    }
}
