/*
 * Plain mutable holder for a rectangle's top-left X and Y and its width and height, all as
 * doubles.
 */
namespace BraviLio.Tool.UI
{
    /// <summary>
    /// Description: 底蚀区域矩形定义
    /// </summary>
    public class BasaltRectangle
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
