/*
 * Two WPF shapes built from a frozen StreamGeometry that is rebuilt each time Shape reads
 * DefiningGeometry. Arrow draws a line from (X1,Y1) to (X2,Y2) with an open two-stroke head at
 * (X2,Y2). ArrowTwoWay adds a second head at (X1,Y1). Each head stroke runs from a tip to
 * (HeadWidth, ±HeadHeight), rotated into the line's direction.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components
{
    public class Arrow : Shape
    {
        /// <summary>
        /// These are plain properties, not dependency properties, so setting them raises no
        /// re-measure or redraw on its own.
        /// </summary>
        public double X1 { get; set; }

        public double Y1 { get; set; }

        public double X2 { get; set; }

        public double Y2 { get; set; }

        /// <summary>
        /// HeadWidth is the head's length back along the line and HeadHeight its spread to each
        /// side. Both default to 0 here, which collapses the head onto the tip.
        /// </summary>
        public double HeadWidth { get; set; }

        public double HeadHeight { get; set; }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geomerty = new StreamGeometry();
                geomerty.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext sgc = geomerty.Open())
                {
                    this.InternalDrawArrowGeometry(sgc);
                }

                geomerty.Freeze();
                return geomerty;
            }
        }

        /// <summary>
        /// A simple arrow using StreamGeometry.
        /// </summary>
        private void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            // This is the angle of the vector from the tip back to the tail. For (0,0)→(10,0) it
            // is π, so with HeadWidth and HeadHeight 5 the head points are (5,-5) and (5,5).
            double angle = Math.Atan2(Y1 - Y2, X1 - X2);
            double sint = Math.Sin(angle);
            double cost = Math.Cos(angle);

            Point pt1 = new Point(X1, Y1);
            Point pt2 = new Point(X2, Y2);

            Point pt3 = new Point(X2 + (this.HeadWidth * cost - this.HeadHeight * sint), Y2 + (this.HeadWidth * sint + this.HeadHeight * cost));
            Point pt4 = new Point(X2 + (this.HeadWidth * cost + this.HeadHeight * sint), Y2 - (this.HeadHeight * cost - this.HeadWidth * sint));

            // One open figure runs tail, tip, first head point, back to the tip, then the second
            // head point.
            context.BeginFigure(pt1, true, false);
            context.LineTo(pt2, true, true);
            context.LineTo(pt3, true, true);
            context.LineTo(pt2, true, true);
            context.LineTo(pt4, true, true);
        }

    }

    public class ArrowTwoWay : Shape
    {
        public double X1 { get; set; }

        public double Y1 { get; set; }

        public double X2 { get; set; }

        public double Y2 { get; set; }

        public double HeadWidth { get; set; } = 5;

        public double HeadHeight { get; set; } = 5;

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geomerty = new StreamGeometry();
                geomerty.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext sgc = geomerty.Open())
                {
                    this.InternalDrawArrowGeometry(sgc);
                }

                geomerty.Freeze();
                return geomerty;
            }
        }

        /// <summary>
        /// A two way arrow using StreamGeometry.
        /// </summary>
        private void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            Point pt5 = new Point(X1, Y1);
            Point pt6 = new Point(X2, Y2);
            double angle = Math.Atan2(Y1 - Y2, X1 - X2);
            double sint = Math.Sin(angle);
            double cost = Math.Cos(angle);

            Point pt7 = new Point(X2 + (HeadWidth * cost - HeadHeight * sint), Y2 + (HeadWidth * sint + HeadHeight * cost));
            Point pt8 = new Point(X2 + (HeadWidth * cost + HeadHeight * sint), Y2 - (HeadHeight * cost - HeadWidth * sint));

            // The reverse direction, so the head at (X1,Y1) opens away from (X2,Y2).
            double angle2 = Math.Atan2(Y2 - Y1, X2 - X1);
            double sint2 = Math.Sin(angle2);
            double cost2 = Math.Cos(angle2);

            Point pt9 = new Point(X1 + (HeadWidth * cost2 - HeadHeight * sint2), Y1 + (HeadWidth * sint2 + HeadHeight * cost2));
            Point pt10 = new Point(X1 + (HeadWidth * cost2 + HeadHeight * sint2), Y1 - (HeadHeight * cost2 - HeadWidth * sint2));

            context.BeginFigure(pt5, true, false);
            context.LineTo(pt6, true, true);
            context.LineTo(pt7, true, true);
            context.LineTo(pt6, true, true);
            context.LineTo(pt8, true, true);
            // Each stroke of the (X1,Y1) head is its own figure, so no segment joins it to the
            // first figure's last point.
            context.BeginFigure(pt5, true, false);
            context.LineTo(pt9, true, true);
            context.BeginFigure(pt5, true, false);
            context.LineTo(pt10, true, true);
        }

    }
}
