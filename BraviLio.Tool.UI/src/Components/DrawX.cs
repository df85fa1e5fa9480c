/*
 * Shape that draws two separate straight strokes, p1 to p2 and p3 to p4, as in an X mark. Its
 * geometry is rebuilt from the eight coordinate properties each time WPF reads DefiningGeometry,
 * and it is frozen before being returned.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
namespace BraviLio.Tool.UI.Components
{
    public class DrawX : System.Windows.Shapes.Shape
    {
        #region Properties
        /// <summary>
        /// These are plain CLR properties, not dependency properties, so setting one does not by
        /// itself make WPF re-render the shape.
        /// </summary>
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public double X3 { get; set; }
        public double Y3 { get; set; }
        public double X4 { get; set; }
        public double Y4 { get; set; }
        #endregion

        #region Public Instance Methods
        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                System.Windows.Media.StreamGeometry pathGeometry = new System.Windows.Media.StreamGeometry();
                pathGeometry.FillRule = System.Windows.Media.FillRule.EvenOdd;
                using (System.Windows.Media.StreamGeometryContext ctx = pathGeometry.Open())
                {
                    this.InternalDrawArrowGeometry(ctx);
                }
                // Freezing makes the geometry read-only, so WPF can render it without tracking
                // changes.
                pathGeometry.Freeze();
                return pathGeometry;
            }
        }
		#endregion

		#region Private Instance Methods
		private void InternalDrawArrowGeometry(System.Windows.Media.StreamGeometryContext context)
        {
            System.Windows.Point p1 = new System.Windows.Point(this.X1, this.Y1);
            System.Windows.Point p2 = new System.Windows.Point(this.X2, this.Y2);
            System.Windows.Point p3 = new System.Windows.Point(this.X3, this.Y3);
            System.Windows.Point p4 = new System.Windows.Point(this.X4, this.Y4);
            // Two open figures: with (0,0) to (10,10) and (0,10) to (10,0), the strokes cross at
            // (5,5).
            context.BeginFigure(p1, true, false);
            context.LineTo(p2, true, true);

            context.BeginFigure(p3, true, false);
            context.LineTo(p4, true, true);

            
        }
        #endregion
    }
    
}
