/*
 * Holds one adorner visual and the element it decorates; AdornerLayer places it over that
 * element.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Adorners;

public class AdornerPanel : Decorator
{
	public FrameworkElement AdornedElement { get; set; }
}
