/*
 * Selects with the left mouse button: the object under the mouse is selected (Ctrl toggles it);
 * a click on the page or on empty surface clears the selection. Clicks on adorners (the resize
 * thumb) are left to the adorner.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Editor.VisualDesigner.HitTest;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Services;

public class MouseClickService
{
	private readonly VisualDesignerControl control;

	public MouseClickService(VisualDesignerControl control)
	{
		this.control = control;
	}

	public void Activate()
	{
		control.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
	}

	private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		var result = control.HitTest(e.GetPosition(control), true, true, HitTestType.ElementSelection);
		if (result.AdornerHit != null)
			return;

		var obj = result.VisualObjectHit;
		if (obj != null && obj != control.RootObject)
			control.SetSelection(obj, SelectionTypes.Auto);
		else
			control.SetSelection(new VisualObject[0], SelectionTypes.Select);
	}
}
