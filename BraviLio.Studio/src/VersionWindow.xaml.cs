/*
 * Code-behind for a window that creates its own view model on construction and sets it as the data
 * context, so the markup's bindings read from it.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using BraviLio.Studio.ViewModel;

namespace BraviLio.Studio;

/// <summary>
/// Interaction logic for VersionWindow.xaml
/// </summary>
public partial class VersionWindow : Window
{
    private VersionWindowViewModel _viewModel;

    public VersionWindow()
    {
        InitializeComponent();

        _viewModel = new VersionWindowViewModel();
        this.DataContext = _viewModel ;
    }
}
