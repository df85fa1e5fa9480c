/*
 * Frames the object under the mouse. The frame takes no hits, so it never hides the object.
 */
using System.Windows;
using System.Windows.Media;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.Controls;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Adorners.Providers;

public class MouseHorverAdornerProvider : ComponentAdornerProvider
{
	public MouseHorverAdornerProvider()
	{
	}

	public MouseHorverAdornerProvider(VisualDesignerControl control) : base(control)
	{
	}

	protected override UIElement CreateAdornerVisual(VisualComponent component)
	{
		return new HorverBorder
		{
			BorderBrush = Brushes.DodgerBlue,
			BorderThickness = new Thickness(1),
			IsHitTestVisible = false
		};
	}
}
