/*
 * Turns a left mouse press plus a move past the system drag distance into one DragStarted event
 * that carries the original press arguments. The press arms the listener and captures the mouse,
 * and the move checks the distance. Releasing the left button disarms the listener and releases
 * capture.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ToolBox
{
    public class DragListener
    {
        private FrameworkElement target;
        private Point startPoint;
        private bool ready = false;
        private MouseButtonEventArgs args;

        public event MouseButtonEventHandler DragStarted;

        public DragListener(FrameworkElement target)
        {
            this.target = target;

            // handledEventsToo is true, so presses that child elements already marked handled
            // still arm the listener.
            target.AddHandler(Mouse.MouseDownEvent, new MouseButtonEventHandler(MouseButtonDown), true);
            target.PreviewMouseMove += new MouseEventHandler(MouseMove);
            target.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftButtonUp);
        }

        private void MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignored while another element holds capture, so that capture is not taken over.
            if (e.ChangedButton == MouseButton.Left && Mouse.Captured == null)
            {
                ready = true;
                startPoint = e.GetPosition(target);
                args = e;
                target.CaptureMouse();
            }
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            if (ready)
            {
                Point point = e.GetPosition(target);
                // Either axis reaching its threshold qualifies; with a horizontal minimum of 4, a
                // move from X 10 to 14 starts the drag.
                if ((Math.Abs(point.X - this.startPoint.X) >= SystemParameters.MinimumHorizontalDragDistance)
                    || (Math.Abs(point.Y - this.startPoint.Y) >= SystemParameters.MinimumVerticalDragDistance))
                {
                    // Disarming first makes one press raise DragStarted at most once.
                    ready = false;
                    if (DragStarted != null)
                    {
                        DragStarted(this, args);
                    }
                }
            }
        }

        private void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ready = false;
            target.ReleaseMouseCapture();
        }
    }
}
