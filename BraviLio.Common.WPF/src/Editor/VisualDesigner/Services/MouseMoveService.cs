/*
 * Follows the mouse over the designer: the object under it becomes the hovered object, and
 * dragging a selected object with the left button moves every selected object by the same
 * amount.
 */
using System.Windows;
using System.Windows.Input;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.HitTest;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Services;

public class MouseMoveService
{
	private readonly VisualDesignerControl control;
	private bool dragging;
	private Point lastPosition;

	public MouseMoveService(VisualDesignerControl control)
	{
		this.control = control;
	}

	public void Activate()
	{
		control.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
		control.PreviewMouseMove += OnMouseMove;
		control.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
		control.MouseLeave += OnMouseLeave;
	}

	/// <summary>
	/// Runs after MouseClickService, so a click has already selected the object it starts on.
	/// </summary>
	private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		var position = e.GetPosition(control);
		var result = control.HitTest(position, true, true, HitTestType.Default);
		if (result.AdornerHit != null || result.VisualObjectHit == null || !result.VisualObjectHit.IsSelected)
			return;

		dragging = true;
		lastPosition = position;
		control.CaptureMouse();
	}

	private void OnMouseMove(object sender, MouseEventArgs e)
	{
		var position = e.GetPosition(control);
		if (dragging && e.LeftButton == MouseButtonState.Pressed)
		{
			var delta = position - lastPosition;
			lastPosition = position;
			foreach (var obj in control.Context.SelectionService.SelectedObjects)
			{
				var component = obj.GetComponent<VisualComponent>();
				if (component == null)
					continue;
				component.X += delta.X;
				component.Y += delta.Y;
			}
			control.AdornerLayer.UpdateAllAdorners(false);
			return;
		}

		var hovered = control.HitTest(position, false, true, HitTestType.Default).VisualObjectHit;
		control.HoveredObject = hovered == control.RootObject ? null : hovered;
	}

	private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
	{
		if (!dragging)
			return;
		dragging = false;
		control.ReleaseMouseCapture();
	}

	private void OnMouseLeave(object sender, MouseEventArgs e)
	{
		if (!dragging)
			control.HoveredObject = null;
	}
}
