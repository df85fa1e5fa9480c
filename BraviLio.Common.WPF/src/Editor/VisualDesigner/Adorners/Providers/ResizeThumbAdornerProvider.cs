/*
 * Frames the selected object and puts a thumb on its bottom-right corner; dragging the thumb
 * changes the object's width and height (never below one unit).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Adorners.Providers;

public class ResizeThumbAdornerProvider : ComponentAdornerProvider
{
	public ResizeThumbAdornerProvider()
	{
	}

	public ResizeThumbAdornerProvider(VisualDesignerControl control) : base(control)
	{
	}

	protected override UIElement CreateAdornerVisual(VisualComponent component)
	{
		var grid = new Grid();
		// The frame takes no hits, so clicks inside it reach the element below; only the thumb
		// catches the mouse.
		grid.Children.Add(new Border
		{
			BorderBrush = Brushes.OrangeRed,
			BorderThickness = new Thickness(1),
			IsHitTestVisible = false
		});

		// The thumb sits at the grid's bottom-right corner, and AdornerLayer arranges the grid
		// over the element's bounds.
		var thumb = new Thumb
		{
			Width = 8,
			Height = 8,
			HorizontalAlignment = HorizontalAlignment.Right,
			VerticalAlignment = VerticalAlignment.Bottom,
			Cursor = System.Windows.Input.Cursors.SizeNWSE
		};
		// Starts from the explicit size, or the rendered size when it is NaN (auto), adds the drag
		// change, and clamps at 1: an auto element 120 wide dragged +30 gets Width 150, dragged
		// -150 gets 1.
		thumb.DragDelta += (s, e) =>
		{
			var element = component.Element;
			double width = double.IsNaN(element.Width) ? element.ActualWidth : element.Width;
			double height = double.IsNaN(element.Height) ? element.ActualHeight : element.Height;
			component.Width = Math.Max(1, width + e.HorizontalChange);
			component.Height = Math.Max(1, height + e.VerticalChange);
			// Arranges the adorners again so the frame and thumb follow the new size; false skips
			// the redraw.
			DesignerControl?.AdornerLayer?.UpdateAllAdorners(false);
		};
		grid.Children.Add(thumb);
		return grid;
	}
}
