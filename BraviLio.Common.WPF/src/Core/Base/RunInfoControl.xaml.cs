/*
 * Creates its own RunInfoModel and makes it the source for the layout's bindings.
 */
namespace BraviLio.Common.WPF.Core.Base;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// RunInfoControl.xaml에 대한 상호 작용 논리
/// </summary>
public partial class RunInfoControl : UserControl
{
    public RunInfoModel _model;
    public RunInfoControl()
    {
        InitializeComponent();

        _model = new RunInfoModel();
        // Reassigning the public _model field later leaves DataContext on this first instance.
        this.DataContext = _model;
    }

}
