/*
 * Hosts draggable shape controls on a transparent canvas and keeps each one scaled to the image
 * shown beneath. AddControl and RemoveControl keep ControlList in step with the canvas children,
 * skipping a control that is already present or already absent. ReDraw gives every listed control
 * the current image-to-canvas scale and a region covering the whole image, then asks it to rebuild
 * its geometry.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Tool.UI.Components;

namespace BraviLio.Tool.UI
{
    public class GraphicsEditor : DrawingControl
    {
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }

        public Canvas _Canvas { get; private set; }

        /// <summary>
        /// Mirrors the controls placed through AddControl; ReDraw walks this list, not the canvas
        /// children.
        /// </summary>
        public List<DragControl> ControlList = new List<DragControl>();

        public En_InShape InShape;
        public En_Operation Operation;

        public GraphicsEditor()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            _Canvas.Background = System.Windows.Media.Brushes.Transparent;
            Loaded += GraphicsEditor_Loaded; ;
        }

        private void GraphicsEditor_Loaded(object sender, RoutedEventArgs e)
        {
            var v = _Canvas.Width;
        }

        public void AddControl(DragControl control)
        {
            if (!_Canvas.Children.Contains(control))
            {
                _Canvas.Children.Add(control);
                ControlList.Add(control);
            }
        }

        public void RemoveControl(DragControl control)
        {
            if (_Canvas.Children.Contains(control))
            {
                _Canvas.Children.Remove(control);
                ControlList.Remove(control);
            }
        }

        private void Canvas_MouseDown(object sender, MouseEventArgs e)
        {
            Trace.WriteLine("Graphic_MouseDown");
            if (InShape == En_InShape.InPoint)
                Operation = En_Operation.PivotMove;
            else if (InShape == En_InShape.InPivot)
                Operation = En_Operation.Rotate;
            else if (InShape == En_InShape.InLine)
                Operation = En_Operation.MoveLine;
        }

        /// <summary>
        /// Scale is canvas size over image size: an 800x600 canvas over a 1600x1200 image gives 0.5
        /// on both axes. Nothing happens while either image dimension is zero.
        /// </summary>
        public override void ReDraw()
        {
            if (ImageWidth == 0 || ImageHeight == 0)
                return;

            double xscale = _Canvas.ActualWidth / ImageWidth;
            double yscale = _Canvas.ActualHeight / ImageHeight;

            // An infinite ratio falls back to a 1:1 scale so that infinity is never passed to the
            // controls.
            if (double.IsInfinity(xscale) || double.IsInfinity(yscale))
                xscale = yscale = 1.0;

            foreach (var item in ControlList)
            {
                item.ShowRegion = new BraviLio.Core.Rect2d(0, 0, ImageWidth, ImageHeight);
                item.XScale = xscale;
                item.YScale = yscale;
                item.UpdateGeometry();
            }
        }
    }
}
