/*
 * Contexts hold the systems; a component-system factory registers extra systems with a context
 * when it is set on the designer and unregisters them when it is replaced.
 */
namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public interface IContext
{
	void RegisterSystem<Component, System>()
		where Component : IComponent
		where System : ISystem, new();

	void UnregisterSystem<Component>();
}

public interface IVisualContext : IContext
{
	void AttachObject(IVisualObject obj);
	void DetachObject(IVisualObject obj);
	void AttachVisualHost(IVisualHost host, IVisualObject obj);
	void DetachVisualHost(IVisualHost host, IVisualObject obj);
	void DestroyObject(IDestroyableObject obj);
}

/// <summary>
/// The control that shows a tree of visual objects.
/// </summary>
public interface IVisualHost
{
	IVisualObject RootObject { get; }
}

public interface IComponentSystemFactory
{
	void Initialize(IContext ctx);
	void Uninitialize(IContext ctx);
	void RegisterSystems(IContext ctx);
	void UnregisterSystems(IContext ctx);
}

/// <summary>
/// Base of component-system factories: only registering and unregistering are left to the
/// subclass.
/// </summary>
public abstract class ComonentSystemFactory : IComponentSystemFactory
{
	public virtual void Initialize(IContext ctx)
	{
	}

	public virtual void Uninitialize(IContext ctx)
	{
	}

	public abstract void RegisterSystems(IContext ctx);

	public abstract void UnregisterSystems(IContext ctx);
}
