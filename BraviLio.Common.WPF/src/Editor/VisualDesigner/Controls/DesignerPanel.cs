/*
 * Lays out only children that carry a VisualComponent, each at the component's X and Y with its
 * own desired size. Other children are neither measured nor arranged, and every child must be a
 * FrameworkElement for the loops' cast.
 */
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Controls;

public class DesignerPanel : Panel
{


	protected override Size MeasureOverride(Size constraint)
	{
		foreach (FrameworkElement child in InternalChildren)
		{
			// Infinite space lets each child report its natural size, which Arrange uses
			// unchanged.
			if (VisualObjectHelper.GetVisualComponent(child) != null)
				child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

		}
		return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
			double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
	}

	protected override Size ArrangeOverride(Size arrangeBounds)
	{
		foreach (FrameworkElement child in InternalChildren)
		{

			var visualElement = VisualObjectHelper.GetVisualComponent(child);
			if (visualElement != null)
			{

				double x_offset = visualElement.X;
				double y_offset = visualElement.Y;

				// Example: X 40, Y 25 and a desired size of 120 by 30 give a rect from (40,25) to
				// (160,55).
				child.Arrange(new Rect(new Point(x_offset, y_offset), child.DesiredSize));
			}

		}
		return arrangeBounds;

	}

}
