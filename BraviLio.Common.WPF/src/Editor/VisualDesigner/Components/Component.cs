/*
 * Base of designer components: the system that made the component and the object it belongs to,
 * with empty create and destroy hooks.
 */
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Components;

public abstract class Component : ObjectModel.IComponent
{
	public IObject Object { get; protected set; }
	public ISystem System { get; protected set; }

	public virtual void OnCreate()
	{
	}

	public virtual void OnDestroy()
	{
	}
}
