/*
 * Draws a closed outline through Points, converting each integer point to pixels by multiplying X
 * by XScale and Y by YScale. Reading DefiningGeometry builds a new StreamGeometry, lets
 * InternalDrawArrowGeometry write the path into it, then freezes it. With fewer than two points
 * the geometry is empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components
{
    public class OutContourShape : Shape
    {
        public List<BraviLio.Core.Point2i> Points = new List<BraviLio.Core.Point2i>();
        public double XScale, YScale;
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

        private void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            // With no points or a single point, nothing is drawn.
            if (Points.Count <= 1)
            {
                return;
            }
            Point first = new Point(Points[0].X * XScale, Points[0].Y * YScale);
            // 开始新的图形
            context.BeginFigure(first, true, false);
            for (int i = 1; i < Points.Count; i++)
            {
                Point markp = new Point(Points[i].X * XScale, Points[i].Y * YScale);
                // 在当前图形中添加线
                context.LineTo(markp, true, true);
            }
            // The figure is opened as not closed, so this explicit line back to the first point
            // closes it; three points give three segments.
            context.LineTo(first, true, true);
        }
    }
}
