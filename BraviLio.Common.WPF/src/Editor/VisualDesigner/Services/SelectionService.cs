/*
 * Keeps the designer's selected objects. Every change updates each object's IsSelected, the
 * control's SelectedObject (the first selected) and SelectedObjects, moves the selection
 * adorners (resize frame for one object, frames for several) and raises SelectionChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Services;

public class SelectionService
{
	private readonly VisualDesignerControl control;
	/// <summary>
	/// Holds the selection in order; the first entry becomes the control's SelectedObject.
	/// </summary>
	private readonly List<VisualObject> selectedObjects = new List<VisualObject>();

	public SelectionService(VisualDesignerControl control)
	{
		this.control = control;
	}

	/// <summary>
	/// A read-only view over the live list, so callers see later changes but cannot edit it.
	/// </summary>
	public ICollection<VisualObject> SelectedObjects => selectedObjects.AsReadOnly();

	public void Activate()
	{
		control.SelectedObjects = selectedObjects.ToArray();
	}

	public bool IsObjectSelected(VisualObject obj)
	{
		return selectedObjects.Contains(obj);
	}

	public void SetSelectedObjects(ICollection<VisualObject> objs, SelectionTypes mode)
	{
		// A null collection or None leaves the selection as it is and raises no event.
		if (objs == null || mode == SelectionTypes.None)
			return;

		var old = selectedObjects.ToList();
		var next = new List<VisualObject>(old);
		// Nulls are dropped and duplicates collapsed, so an object given twice is toggled only
		// once.
		var given = objs.Where(o => o != null).Distinct().ToList();

		if (mode == SelectionTypes.Remove)
		{
			next.RemoveAll(given.Contains);
		}
		else if (mode == SelectionTypes.Auto && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
		{
			foreach (var obj in given)
			{
				// Remove returns false when the object was absent, so it is added instead; with
				// {A,B} selected, Ctrl plus {B,C} gives {A,C}.
				if (!next.Remove(obj))
					next.Add(obj);
			}
		}
		else
		{
			// Select, FullSelect and Auto without Ctrl replace the whole selection.
			next = given;
		}

		// The diff is taken before the list is replaced, so IsSelected changes only for objects
		// whose state actually changed.
		var removed = old.Except(next).ToList();
		var added = next.Except(old).ToList();
		selectedObjects.Clear();
		selectedObjects.AddRange(next);

		foreach (var obj in removed)
			obj.IsSelected = false;
		foreach (var obj in added)
			obj.IsSelected = true;

		control.SelectedObjects = selectedObjects.ToArray();
		control.SelectedObject = selectedObjects.FirstOrDefault();
		UpdateAdorners();

		// A change of order alone adds and removes nothing, so no event is raised.
		if (removed.Count > 0 || added.Count > 0)
			control.RaiseEvent(new SelectionChangedEventArgs(VisualDesignerControl.SelectionChangedEvent, removed, added));

		if (mode == SelectionTypes.FullSelect)
			control.Focus();
	}

	private void UpdateAdorners()
	{
		var context = control.Context;
		if (context == null)
			return;

		// Both adorners are detached first, so switching between one and several objects leaves no
		// stale frame.
		context.ResizeAdorner?.Deatch();
		context.MultiSelectedAdorner?.Deatch();
		if (selectedObjects.Count == 1)
		{
			context.ResizeAdorner?.Attach(selectedObjects[0]);
		}
		else
		{
			foreach (var obj in selectedObjects)
				context.MultiSelectedAdorner?.Attach(obj);
		}
		control.AdornerLayer?.UpdateAllAdorners(true);
	}
}
