/*
 * Edits a script tool's list of referenced assemblies: the view model's AssemblyList starts as a
 * copy of the tool's ReferenceAssemblies and is then changed in step with it. Both buttons bind to
 * the same ButtonClickCommand with a fixed parameter. A CommandBinding on this control runs the
 * handler, which picks Add or Delete from that parameter.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BraviLio.Tool.UI.ViewModel;
using Microsoft.Win32;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 脚本引用程序集列表：添加（选择 dll 文件）或删除脚本工具的 ReferenceAssemblies。
    /// </summary>
    public class CSharpScriptAssemablySetControl : UserControl
    {
        private readonly IScrpitTool _tool;
        private readonly CSharpScriptAssemablySetViewModel _viewModel;
        private readonly ListBox _assemblyListBox;

        public CSharpScriptAssemablySetControl(IScrpitTool tool)
        {
            _tool = tool;
            _viewModel = new CSharpScriptAssemablySetViewModel();
            foreach (var assembly in _tool.ReferenceAssemblies)
                _viewModel.AssemblyList.Add(assembly);
            DataContext = _viewModel;

            _assemblyListBox = new ListBox { ItemsSource = _viewModel.AssemblyList };

            var addButton = new Button { Content = "Add", Margin = new Thickness(2), CommandParameter = "Add" };
            // The path resolves to ButtonClickCommand on the DataContext set above.
            addButton.SetBinding(Button.CommandProperty, new Binding(nameof(_viewModel.ButtonClickCommand)));
            var deleteButton = new Button { Content = "Delete", Margin = new Thickness(2), CommandParameter = "Delete" };
            deleteButton.SetBinding(Button.CommandProperty, new Binding(nameof(_viewModel.ButtonClickCommand)));

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(addButton);
            buttons.Children.Add(deleteButton);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            panel.Children.Add(_assemblyListBox);
            Content = panel;

            CommandBindings.Add(new CommandBinding(_viewModel.ButtonClickCommand, ButtonClickCommandHandler));
        }

        private void ButtonClickCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            switch (e.Parameter as string)
            {
                case "Add":
                    // Several dll files can be chosen at once; cancelling the dialog adds nothing.
                    var dialog = new OpenFileDialog { Filter = "Assembly (*.dll)|*.dll", Multiselect = true };
                    if (dialog.ShowDialog() == true)
                    {
                        foreach (var file in dialog.FileNames)
                        {
                            // A file goes into the displayed list only when the tool's Add returns
                            // true, so the list shows only entries the tool accepted.
                            if (_tool.ReferenceAssemblies.Add(file))
                                _viewModel.AssemblyList.Add(file);
                        }
                    }
                    break;
                case "Delete":
                    // Nothing happens when no item is selected; otherwise the entry is removed
                    // from the tool and from the list together, so the two stay in step.
                    if (_assemblyListBox.SelectedItem is string selected)
                    {
                        _tool.ReferenceAssemblies.Remove(selected);
                        _viewModel.AssemblyList.Remove(selected);
                    }
                    break;
            }
        }
    }
}
