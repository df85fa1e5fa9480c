/*
 * Single-precision width and height that default to zero; values are not checked, and ToString
 * prints them as (Width, Height) under the current culture.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 二维尺寸（单精度）
    /// </summary>
    [Serializable]
    public class Size2f
    {
        [PinType(PinType.Both)]
        public float Width { set; get; }

        [PinType(PinType.Both)]
        public float Height { set; get; }

        public Size2f(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public Size2f()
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
