/*
 * Shows an adorner over one visual object's element: Attach puts a panel with the provider's
 * visual into the designer's adorner layer, Deatch takes it out again. Attaching to another
 * object moves the adorner there.
 */
using System.Windows;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Adorners.Providers;

public abstract class ComponentAdornerProvider
{
	public VisualDesignerControl DesignerControl { get; set; }

	protected VisualObject AdornedObject { get; private set; }
	private AdornerPanel panel;

	protected ComponentAdornerProvider()
	{
	}

	protected ComponentAdornerProvider(VisualDesignerControl control)
	{
		DesignerControl = control;
	}

	/// <summary>
	/// The visual drawn over the adorned element, filling its bounds.
	/// </summary>
	protected abstract UIElement CreateAdornerVisual(VisualComponent component);

	public virtual void Attach(VisualObject obj)
	{
		if (obj == null || obj == AdornedObject)
			return;
		Deatch();

		var component = obj.GetComponent<VisualComponent>();
		if (component == null || DesignerControl?.AdornerLayer == null)
			return;

		AdornedObject = obj;
		panel = new AdornerPanel { AdornedElement = component.Element, Child = CreateAdornerVisual(component) };
		DesignerControl.AdornerLayer.Adorners.Add(panel);
	}

	public virtual void Deatch()
	{
		if (panel != null)
			DesignerControl?.AdornerLayer?.Adorners.Remove(panel);
		panel = null;
		AdornedObject = null;
	}
}
