/*
 * Draws a filled, closed triangle pointing in +X, centred on (X2, Y2), with Size as its half side;
 * each read of DefiningGeometry builds a new frozen geometry from the current property values.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 向右（矩形 X 方向）的三角形，中心在 (X2, Y2)；(X1, Y1) 为其所指矩形的中心
    /// </summary>
    public class TriangleRightwards : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }

        /// <summary>
        /// 三角形半边长（屏幕像素）
        /// </summary>
        public double Size { get; set; } = 5;

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    // For centre (100, 50) and Size 5 the vertices are (95, 45), the tip (105,
                    // 50), and (95, 55).
                    context.BeginFigure(new Point(X2 - Size, Y2 - Size), true, true);
                    context.LineTo(new Point(X2 + Size, Y2), true, true);
                    context.LineTo(new Point(X2 - Size, Y2 + Size), true, true);
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
