/*
 * Implements IVisualObjectVisitor with a Visit that leaves the given object unchanged.
 */
namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public class VisualObjectVisitor : IVisualObjectVisitor
{
	public void Visit(VisualObject visualObject)
	{

	}
}
