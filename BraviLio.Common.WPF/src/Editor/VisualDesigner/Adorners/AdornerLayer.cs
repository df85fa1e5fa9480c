/*
 * Top layer of the designer. Each AdornerPanel in it is laid over its adorned element, at the
 * element's rendered bounds as seen from the designer control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Adorners;

public class AdornerLayer : Panel
{
	private readonly VisualDesignerControl designer;
	private readonly AdornerCollection adorners;

	public AdornerLayer(VisualDesignerControl designer)
	{
		this.designer = designer;
		adorners = new AdornerCollection(this);
	}

	public ICollection<AdornerPanel> Adorners => adorners;

	/// <summary>
	/// Lays the adorners out again; with invalidateVisual they are also redrawn.
	/// </summary>
	public void UpdateAllAdorners(bool invalidateVisual)
	{
		InvalidateArrange();
		if (invalidateVisual)
			InvalidateVisual();
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		foreach (UIElement child in InternalChildren)
			child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
		return new Size();
	}

	protected override Size ArrangeOverride(Size finalSize)
	{
		foreach (AdornerPanel panel in InternalChildren.OfType<AdornerPanel>())
		{
			var element = panel.AdornedElement;
			Rect bounds = new Rect();
			if (element != null && designer.IsAncestorOf(element))
			{
				try
				{
					bounds = element.TransformToAncestor(designer).TransformBounds(new Rect(element.RenderSize));
				}
				catch (InvalidOperationException)
				{
				}
			}
			panel.Arrange(bounds);
		}
		return finalSize;
	}

	/// <summary>
	/// The adorners are the layer's children, so adding one shows it.
	/// </summary>
	private class AdornerCollection : ICollection<AdornerPanel>
	{
		private readonly AdornerLayer layer;

		public AdornerCollection(AdornerLayer layer)
		{
			this.layer = layer;
		}

		private IEnumerable<AdornerPanel> Items => layer.InternalChildren.OfType<AdornerPanel>();

		public int Count => Items.Count();
		public bool IsReadOnly => false;

		public void Add(AdornerPanel item)
		{
			if (item != null && !layer.InternalChildren.Contains(item))
				layer.InternalChildren.Add(item);
		}

		public void Clear()
		{
			foreach (var item in Items.ToArray())
				layer.InternalChildren.Remove(item);
		}

		public bool Contains(AdornerPanel item) => layer.InternalChildren.Contains(item);

		public void CopyTo(AdornerPanel[] array, int arrayIndex) => Items.ToArray().CopyTo(array, arrayIndex);

		public bool Remove(AdornerPanel item)
		{
			if (!Contains(item))
				return false;
			layer.InternalChildren.Remove(item);
			return true;
		}

		public IEnumerator<AdornerPanel> GetEnumerator() => Items.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
