/*
 * Draws a four-sided outline through the four points given to the constructor, in that order, and
 * back to the first. The coordinates are used exactly as passed, with no scaling. Each read of
 * DefiningGeometry builds and freezes a new StreamGeometry.
 */
using System.Windows.Media;
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components
{

    /// <summary>
    /// P1->P2 P1->P4
    /// </summary>
    internal class PackageMeasureResult : Shape
    {

        //长短边对应下，图片的关系
        //  p4  p3
        //  p1  p2

        //长边= P1 -> P2 段。短边 = P1 -> P4 段。
        private System.Windows.Point Point1, Point2,Point3,Point4;
        /// <summary>
        /// The corners are set only here, with no way to change them later, so a different outline
        /// needs a new instance.
        /// </summary>
        public PackageMeasureResult(Core.Point2d point1, Core.Point2d point2, Core.Point2d point3, Core.Point2d point4)
        {
            Point1 = new System.Windows.Point(point1.X, point1.Y);
            Point2 = new System.Windows.Point(point2.X, point2.Y);
            Point3 = new System.Windows.Point(point3.X, point3.Y);
            Point4 = new System.Windows.Point(point4.X, point4.Y);
        }
        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry streamGeometry = new StreamGeometry();//集合型矢量图形基类
                streamGeometry.FillRule = FillRule.EvenOdd;// 指定如何组合交叉路径的区域

                // 打开streamGeometry用于编写
                using (StreamGeometryContext streamContext = streamGeometry.Open())
                {
                    InternalDrawArrowGeometry(streamContext);
                }
                // 冻结控件，防止被修改
                streamGeometry.Freeze();
                return streamGeometry;
            }
        }

        /// <summary>
        /// Lines are drawn 1→2→3→4→1. If the points are not in perimeter order, the outline crosses
        /// itself, and with the EvenOdd fill rule the overlapping area is left unfilled.
        /// </summary>
        private void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            context.BeginFigure(Point1, true, false);
            context.LineTo(Point2, true, true);
            context.LineTo(Point3, true, true);
            context.LineTo(Point4, true, true);
            context.LineTo(Point1, true, true);
        }
    }
}
