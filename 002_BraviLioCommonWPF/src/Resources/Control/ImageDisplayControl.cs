/*
 * Control that exposes a VisionImage through the Source dependency property. Its look comes
 * entirely from a style keyed on its type, and the overrides here only call the base.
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
            // With DataContext set to itself, bindings without an explicit source resolve against
            // this control, including Source, which defaults to null.
            DataContext = this;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
    }
}
