/*
 * Double 3D extent with Width, Height and Depth, zero by default. OrientedBoundingBox3d multiplies
 * the three for its Volume, so a default Size3d gives a volume of 0, as does any single zero side.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维尺寸（双精度）：宽、高、深
    /// </summary>
    [Serializable]
    public class Size3d
    {
        [PinType(PinType.Both)]
        public double Width { set; get; }

        [PinType(PinType.Both)]
        public double Height { set; get; }

        [PinType(PinType.Both)]
        public double Depth { set; get; }

        public Size3d(double width, double height, double depth)
        {
            Width = width;
            Height = height;
            Depth = depth;
        }

        public Size3d()
        {
            Width = 0;
            Height = 0;
            Depth = 0;
        }
        public override string ToString()
        {
            return $"({Width}, {Height}, {Depth})";
        }
    }
}
