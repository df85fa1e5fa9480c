/*
 * Base for the distance overlays: a user control that, once loaded, finds its nearest ancestor
 * Canvas and asks the subclass to draw through UpdateGeometry. Pressing the left button starts a
 * drag with mouse capture. While dragging, preview moves are marked handled whenever the pointer
 * is outside that canvas, and releasing the button ends the drag. Subclasses scale model
 * coordinates to canvas coordinates with XScale and YScale, and they call EnsureParentCanvas
 * before drawing. A shared ToolTip shows ToolTipContent whenever that string is non-empty.
 */
using System.Windows;

using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public abstract class DragControl : UserControl
    {
        /// <summary>
        /// This is registered under the name IsDragging, although the field is called
        /// IsDragProperty.
        /// </summary>
        private static readonly DependencyProperty IsDragProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(DragControl));
        private static readonly DependencyProperty IsAbleToDragProperty = DependencyProperty.Register("IsAbleToDrag", typeof(bool), typeof(DragControl));
        private static readonly DependencyProperty ToolTipContentProperty = DependencyProperty.Register("ToolTipContent", typeof(string), typeof(DragControl), new PropertyMetadata(default(string), OnToolTipContentPropertyChanged));
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDragProperty); }
            set { SetValue(IsDragProperty, value); }
        }
        public bool IsAbleToDrag
        {
            get { return (bool)GetValue(IsAbleToDragProperty); }
            set { SetValue(IsAbleToDragProperty, value); }
        }
        public string ToolTipContent
        {
            get { return (string)GetValue(ToolTipContentProperty); }
            set { SetValue(ToolTipContentProperty, value); }
        }
        private static void OnToolTipContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dragControl = (DragControl)d;
            var value = (string)e.NewValue;

            if (dragControl != null)
            {
                // A non-empty value attaches the shared Tips instance and sets its content; null
                // or empty removes the tooltip altogether.
                if (string.IsNullOrEmpty(value) == false)
                {
                    dragControl.ToolTip = dragControl.Tips;
                    dragControl.Tips.Content = value;
                }
                else
                {
                    dragControl.ToolTip = null;
                }
            }
        }

        public Canvas ParentCanvas { get; set; }
        public Point OldPoint;
        public Point CurrentPoint;
        public ToolTip Tips;
        /// <summary>
        /// Multipliers from model to canvas coordinates; a value of 1 means no scaling.
        /// </summary>
        public double XScale = 1;
        public double YScale = 1;
        public Rect2d ShowRegion = new Rect2d();

        public DragControl()
        {
            this.Loaded += DragControl_Loaded;
            // It is set true here; this class does not read it.
            IsAbleToDrag = true;
            Tips = new ToolTip();
            // The tooltip follows the mouse and appears after 100 milliseconds.
            Tips.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
            ToolTipService.SetInitialShowDelay(this, 100);
        }

        private void DragControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup runs on Loaded because the visual parent is not yet available during
            // construction. Redraws that subclasses attempt before this return early.
            ParentCanvas = GetParentCanvas();
            UpdateGeometry();
        }

        private Canvas GetParentCanvas()
        {
            DependencyObject depObj = this;

            // The walk goes upward only, so the subclass's own content canvas, which is a child of
            // this control, is never found. The result is the first Canvas ancestor, or null.
            while (depObj != null && !(depObj is Canvas))
                depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);

            if (depObj != null && (depObj is Canvas))
                return (Canvas)depObj;

            return null;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("DragControl:OnMouseLeftButtonDown");
            IsDragging = true;
            // OldPoint is relative to this control; CurrentPoint is relative to the parent canvas.
            OldPoint = e.GetPosition(this);
            CurrentPoint = e.GetPosition(ParentCanvas);
            // Capturing the mouse keeps move and up events coming to this control after the
            // pointer leaves it.
            this.CaptureMouse();
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (this.IsDragging && this.ParentCanvas != null)
            {
                var currPos = e.GetPosition(ParentCanvas);

                // Example: on a canvas 800 wide, a pointer at X 805 or X -1 marks the event
                // handled. That stops the bubbling MouseMove from reaching ordinary handlers.
                if (currPos.X > ParentCanvas.ActualWidth ||
                    currPos.Y > ParentCanvas.ActualHeight ||
                    currPos.Y < 0 ||
                    currPos.X < 0)
                {
                    e.Handled = true;
                }
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("DragControl:OnMouseLeftButtonUp");
            // Records the release point relative to the parent canvas.
            Point UpPoint = e.GetPosition(ParentCanvas);
            CurrentPoint = UpPoint;
            IsDragging = false;
            this.ReleaseMouseCapture();
            this.Cursor = Cursors.Arrow;
            base.OnMouseLeftButtonUp(e);             
        }

        public virtual void UpdateGeometry() { }

        public bool EnsureParentCanvas()
        {
            // A canvas with zero width or height has not been laid out yet, so drawing is skipped.
            if (ParentCanvas == null || ParentCanvas.ActualWidth <= 0 || ParentCanvas.ActualHeight <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// No-op in the base class.
        /// </summary>
        public virtual void FitToImage() { }
    }
}
