/*
 * Component pattern of the designer: a system creates, finds and destroys one component per
 * object; a component knows its system and object and is told when it is created and destroyed.
 * A visual component is also told when its object enters or leaves a visual host.
 */
namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public interface IComponent
{
	ISystem System { get; }
	IObject Object { get; }

	void OnCreate();
	void OnDestroy();
}

public interface ISystem
{
	IComponent CreateComponent(IObject obj);
	void DestroyComponent(IObject obj);
	IComponent GetComponent(IObject obj);
}

public interface IVisualComponent : IComponent
{
	void AttachVisualHost(IVisualHost host);
	void DetachVisualHost(IVisualHost host);
}
