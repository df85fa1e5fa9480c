/*
 * Frames every object of a multiple selection: unlike the other providers, each Attach adds a
 * frame, and Deatch removes them all.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Adorners.Providers;

public class MultipleObjectSelectedAdornerProvier : ComponentAdornerProvider
{
	/// <summary>
	/// Holds one panel for each Attach that added a frame, so Deatch can find and remove every one
	/// of them.
	/// </summary>
	private readonly List<AdornerPanel> panels = new List<AdornerPanel>();

	public MultipleObjectSelectedAdornerProvier()
	{
	}

	public MultipleObjectSelectedAdornerProvier(VisualDesignerControl control) : base(control)
	{
	}

	protected override UIElement CreateAdornerVisual(VisualComponent component)
	{
		return new Border
		{
			BorderBrush = Brushes.OrangeRed,
			BorderThickness = new Thickness(1),
			IsHitTestVisible = false
		};
	}

	/// <summary>
	/// Unlike the base, there is no detach first and no same-object check, so attaching one object
	/// twice gives it two frames; a null object, an object without a VisualComponent, or no adorner
	/// layer adds nothing.
	/// </summary>
	public override void Attach(VisualObject obj)
	{
		var component = obj?.GetComponent<VisualComponent>();
		if (component == null || DesignerControl?.AdornerLayer == null)
			return;
		var panel = new AdornerPanel { AdornedElement = component.Element, Child = CreateAdornerVisual(component) };
		panels.Add(panel);
		DesignerControl.AdornerLayer.Adorners.Add(panel);
	}

	public override void Deatch()
	{
		// Removes each frame from the layer, then empties the list so the next selection starts
		// with no frames.
		foreach (var panel in panels)
			DesignerControl?.AdornerLayer?.Adorners.Remove(panel);
		panels.Clear();
	}
}
