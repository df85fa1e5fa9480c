/*
 * A Border whose static constructor points the default style key at its own type, so a theme style
 * keyed on it applies; rendering is left to Border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Controls;

public class HorverBorder : Border
{
	static HorverBorder()
	{
		FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HorverBorder), new FrameworkPropertyMetadata(typeof(HorverBorder)));
	}

	protected override void OnRender(DrawingContext dc)
	{
		base.OnRender(dc);
	}
}
