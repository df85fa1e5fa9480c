/*
 * Integer width and height, default (0, 0), printed as (Width, Height); a zero or negative size is
 * accepted as is.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维尺寸（整数，像素）
    /// </summary>
    [Serializable]
    public class Size2i
    {
        [PinType(PinType.Both)]
        public int Width { set; get; }

        [PinType(PinType.Both)]
        public int Height { set; get; }

        public Size2i(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public Size2i()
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
