/*
 * A ContentControl keyed to its own type for default style lookup; its template and render
 * overrides just defer to the base class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Controls
{
	public class PageControl : ContentControl
	{

		public PageControl()
		{
			this.DefaultStyleKey = typeof(PageControl);


		}




		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
		}
	}
}
