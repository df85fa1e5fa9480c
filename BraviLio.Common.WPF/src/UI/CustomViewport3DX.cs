/*
 * Extends the Helix viewport so that each preview mouse move hit-tests the cursor and stores the
 * first hit model in the ModelAtCursor dependency property, where bindings and styles can observe
 * it.
 */
using HelixToolkit.Wpf.SharpDX;
using System;
using System.Windows.Input;
using System.Windows;

namespace BraviLio.Common.WPF.UI
{
    public class CustomViewport3DX : Viewport3DX
    {
        public static readonly DependencyProperty ModelAtCursorProperty =
           DependencyProperty.Register("ModelAtCursor", typeof(object), typeof(CustomViewport3DX), new PropertyMetadata(null));

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            base.OnPreviewMouseMove(e);
            // Without a camera there is nothing to hit-test, so the property is cleared rather
            // than left on the last model.
            if (RenderContext?.Camera != null)
            {
                var hitTests = FindHits(e.GetPosition(this));
                // Takes the first entry from FindHits, or null when nothing is hit.
                ModelAtCursor = hitTests.Count > 0 ? hitTests[0].ModelHit : null;
            }
            else
            {
                ModelAtCursor = null;
            }
        }

        public object ModelAtCursor
        {
            get { return (object)GetValue(ModelAtCursorProperty); }
            set { SetValue(ModelAtCursorProperty, value); }
        }
    }
}
