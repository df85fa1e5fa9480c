/*
 * Control that exposes a VisionImage through the Source dependency property. Its look comes
 * entirely from a style keyed on its type; OnApplyTemplate points the template root's
 * DataContext at the control.
 */
using System.Windows;
using System.Windows.Controls;
using BraviLio.Core;

namespace BraviLio.Common.WPF.Resources.Control
{
    public class ImageDisplayControl : UserControl
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(VisionImage), typeof(ImageDisplayControl), new FrameworkPropertyMetadata(null));

        public VisionImage Source
        {
            get => (VisionImage)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public ImageDisplayControl()
        {
            DefaultStyleKey = typeof(ImageDisplayControl);
            // The control keeps its inherited DataContext so bindings on Source resolve against the
            // parent's view model; the template root gets this control as its DataContext instead.
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (VisualChildrenCount > 0 && GetVisualChild(0) is FrameworkElement root)
                root.DataContext = this;
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
    }
}
