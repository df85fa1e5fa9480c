/*
 * Double width and height, zero by default and stored without validation, so zero or negative
 * sizes pass through unchanged; RRect and Rectangle3d copy its two values into new instances.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维尺寸（双精度）
    /// </summary>
    [Serializable]
    public class Size2d
    {
        [PinType(PinType.Both)]
        public double Width { set; get; }

        [PinType(PinType.Both)]
        public double Height { set; get; }

        public Size2d(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public Size2d()
        {
            Width = 0;
            Height = 0;
        }
        public override string ToString()
        {
            return $"({Width}, {Height})";
        }
    }
}
