/*
 * Shape that draws a plus-shaped cross centered on X, Y, with arms reaching LWidth to each side
 * and LHeight up and down, built as two separate open line figures.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components
{
   public class CrossLineSegment : Shape
    {
        /// <summary>
        /// Plain properties with no change notification; a new value is used only when WPF next
        /// reads DefiningGeometry.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public int LWidth { get; set; }
        public int LHeight { get; set; }
        /// <summary>
        /// Default arms of 3 give a cross 6 units wide and 6 units tall.
        /// </summary>
        public CrossLineSegment()
        {
            LWidth = 3;
            LHeight = 3;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry streamGeometry = new StreamGeometry();
                streamGeometry.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    InternalDrawArrowGeometry(context);
                }
                // Frozen, so the returned geometry can no longer be changed.
                streamGeometry.Freeze();
                return streamGeometry;
            }
        }
        private void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            // Example: X 10, Y 20 and the default arms give a horizontal line from (7,20) to
            // (13,20) and a vertical line from (10,17) to (10,23).
            double startx = X - LWidth;
            double starty = Y;
            Point linestartpoint = new Point(startx, starty);
            double endx = X + LWidth;
            double endy = Y;
            Point lineendpoint = new Point(endx, endy);
            double startx2 = X;
            double starty2 = Y - LHeight;
            Point linestartpoint2 = new Point(startx2, starty2);
            double endx2 = X;
            double endy2 = Y + LHeight;
            Point lineendpoint2 = new Point(endx2, endy2);

            context.BeginFigure(linestartpoint, true, false);
            context.LineTo(lineendpoint, true, true);
            context.BeginFigure(linestartpoint2, true, true);
            context.LineTo(lineendpoint2, true, true);
        }
    }
}
