/*
 * Owns one AdornerComponent per visual object, kept in a dictionary keyed by the object; the
 * System attribute ties this system to that component type. Creating is idempotent, other object
 * kinds get null, and destroying drops only the map entry, so later lookups for that object return
 * null.
 */
using System.Collections.Generic;
using BraviLio.Common.WPF.Editor.VisualDesigner.Attributes;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Components;

[System(typeof(AdornerComponent))]
public class AdornerSystem : DesignerSystem
{
	Dictionary<VisualObject, AdornerComponent> components = new Dictionary<VisualObject, AdornerComponent>();

	public AdornerSystem(DesignerContext context)
	{
		this.Context = context;
	}




	public override ObjectModel.IComponent CreateComponent(IObject obj)
	{
		var visualObj = obj as VisualObject;
		if (visualObj == null)
			return null;

		// A second call for the same object returns the first component instead of replacing it.
		if (GetComponent(visualObj) != null)
			return GetComponent(visualObj);

		var component = new AdornerComponent(this, visualObj);

		components[visualObj] = component;
		return component;
	}

	public override void DestroyComponent(IObject obj)
	{
		var visualObj = obj as VisualObject;
		if (visualObj == null)
			return;
		if (components.TryGetValue(visualObj, out var component) == false)
			return;

		components.Remove(visualObj);

	}

	public override ObjectModel.IComponent GetComponent(IObject obj)
	{
		return GetComponent(obj as VisualObject);
	}
	public AdornerComponent GetComponent(VisualObject obj)
	{
		if (obj == null)
			return null;
		components.TryGetValue(obj, out var component);
		return component;
	}
}
