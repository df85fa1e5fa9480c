/*
 * Eight resize anchor positions on a rectangle: four sides and four corners.
 */
namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 缩放锚点在矩形上的方位
    /// </summary>
    public enum AnchorPointType
    {
        North,
        South,
        West,
        East,
        NE,
        NW,
        SE,
        SW,
    }
}
