/*
 * Code-behind that only loads the control's XAML-defined layout when the control is constructed.
 */
namespace BraviLio.Common.WPF.Core.Base;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// CameraMenuBarControl.xaml에 대한 상호 작용 논리
/// </summary>
public partial class CameraMenuBarControl : UserControl
{
    public CameraMenuBarControl()
    {
        this.InitializeComponent();
    }
}
