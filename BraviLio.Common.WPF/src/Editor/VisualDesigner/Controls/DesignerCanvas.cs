/*
 * A Canvas subtype that keeps the base Canvas layout and behavior unchanged.
 */
using System.Windows.Controls;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Controls;

public class DesignerCanvas : Canvas
{
	public DesignerCanvas()
	{

	}
}
