/*
 * Shows one rotatable rectangle, positioned by its centre, as a region of interest on a canvas.
 * Init sets it up either from an RRect or from four integers, and UpdateGeometry refreshes it.
 * Clear has no body, so there is nothing else to remove.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class RangeImageROIControl : DragControl
    {
        public Canvas _Canvas;

        public Action<string, object> DataChanged;
        public RectangleCenterRotateControl SearchRegionRectangle = new RectangleCenterRotateControl();

        public RangeImageROIControl()
        {
            _Canvas = new System.Windows.Controls.Canvas();
            this.Content = _Canvas;
        }

        public void Init(RRect SearchRegion)
        {
            // The centre, size and angle are forwarded unchanged.
            SearchRegionRectangle.Init(SearchRegion.Center.X, SearchRegion.Center.Y, SearchRegion.Size.Width, SearchRegion.Size.Height, SearchRegion.Angle);
        }
        public void Init(int x, int y, int w, int h)
        {
            // Wraps the values in an RRect, passing 0 as its first argument, and reuses the RRect
            // overload.
            Init(new RRect(0, new Point2d(x, y), new Size2d(w, h)));

        }
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();

            SearchRegionRectangle.UpdateGeometry();
        }
        public void UpdateResult()
        {
            UpdateGeometry();
        }
        public void Clear()
        {

        }
    }
}
