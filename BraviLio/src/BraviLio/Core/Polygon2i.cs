/*
 * Integer polygon kept as an ordered vertex list; the list constructor copies the list but shares
 * the Point2i objects inside it.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 多边形（整数顶点）
    /// </summary>
    [Serializable]
    public class Polygon2i
    {
        /// <summary>
        /// 顶点
        /// </summary>
        [PinType(PinType.Both)]
        public List<Point2i> Data { set; get; }

        public Polygon2i(List<Point2i> data)
        {
            Data = new List<Point2i>(data);
        }

        public Polygon2i()
        {
            Data = new List<Point2i>();
        }
        public override string ToString()
        {
            // Prints only the vertex count, for example Points: 4 for a quadrilateral, and no
            // coordinates.
            return $"Points: {Data.Count}";
        }
    }
}
