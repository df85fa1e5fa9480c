/*
 * Builds a runnable HMI from the designer's root object.
 */
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.HMI;

public interface IHMIBuilder
{
	void BuildPage(VisualObject root);
}
