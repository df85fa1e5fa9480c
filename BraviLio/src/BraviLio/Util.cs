/*
 * Shared constants and small helpers: geometry checks that compare coordinates exactly, a
 * depth-image test, rendering of a depth image for display through DepthRender, and drawing sizes
 * for control points and result points.
 */
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio
{
    /// <summary>
    /// 公用定义
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 产品名，用作临时目录与文档目录名
        /// </summary>
        public const string ProductName = "BraviLio";

        /// <summary>
        /// 起点与终点不重合才构成2D线段
        /// </summary>
        public static bool IsSegment2d(LineSegment2d segment)
        {
            // Exact comparison with no tolerance: endpoints that differ by any amount form a
            // segment, while (1,2)-(1,2) does not.
            return segment.StartPoint.X != segment.EndPoint.X || segment.StartPoint.Y != segment.EndPoint.Y;
        }

        /// <summary>
        /// 方向向量不为零才构成3D直线
        /// </summary>
        public static bool Is3DLine(Line3d line)
        {
            // Only an all-zero vector fails; (0,0,1e-12) still counts as a line.
            return line.Vector.X != 0 || line.Vector.Y != 0 || line.Vector.Z != 0;
        }

        /// <summary>
        /// 两点不重合才构成3D线段
        /// </summary>
        public static bool Is3DLineSegment(Point3d startPoint, Point3d endPoint)
        {
            // Same exact test in three coordinates; points differing only in Z still form a
            // segment.
            return startPoint.X != endPoint.X || startPoint.Y != endPoint.Y || startPoint.Z != endPoint.Z;
        }

        /// <summary>
        /// 是否深度图
        /// </summary>
        public static bool IsDepthImage(ImageType imageType)
        {
            // Delegates to the ImageType extension method, so both give the same answer.
            return imageType.IsDepthImage();
        }

        /// <summary>
        /// 深度图渲染成彩色图用于显示
        /// </summary>
        /// <param name="colorType">0 彩虹 1 蓝红 2 灰度</param>
        /// <param name="rangeMode">0 绝对 1 动态</param>
        /// <param name="minDistance">mm</param>
        /// <param name="maxDistance">mm</param>
        public static VisionImage ImageRender(VisionImage image, int colorType, int rangeMode, int minDistance, int maxDistance)
        {
            using DepthRender render = new DepthRender();
            render.ColorType = colorType;
            render.ColorRangeMode = rangeMode;
            render.SetColorRange(minDistance, maxDistance);
            // Compute runs with all three settings in place; the renderer is disposed on return,
            // so only the returned image outlives it.
            return render.Compute(image);
        }

        /// <summary>
        /// 图形上可拖动控制点的尺寸（屏幕像素）
        /// </summary>
        public const double ControlPointWidth = 10;
        /// <summary>
        /// Equal to the width, giving square control points of 10 by 10 screen pixels.
        /// </summary>
        public const double ControlPointHeight = 10;

        /// <summary>
        /// 结果点的尺寸（图像像素）
        /// </summary>
        public const double PointWidth = 2;
        /// <summary>
        /// Result points are drawn 2 by 2 in image pixels, so their screen size changes with zoom,
        /// unlike control points.
        /// </summary>
        public const double PointHeight = 2;
    }
}
