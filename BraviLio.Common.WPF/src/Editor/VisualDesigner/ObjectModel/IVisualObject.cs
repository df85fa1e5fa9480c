/*
 * Object contracts of the designer: an object that systems give components to, one that can be
 * destroyed with its subtree, and the designer's visual object that is both.
 */
namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public interface IObject
{
}

public interface IDestroyableObject
{
	void Destroy();
}

public interface IVisualObject : IObject, IDestroyableObject
{
}
