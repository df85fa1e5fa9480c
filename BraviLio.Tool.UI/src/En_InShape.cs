/*
 * Names which part of a drawn shape the mouse is over.
 */
namespace BraviLio.Tool.UI
{
    /// <summary>
    /// 鼠标所在的图形部位
    /// </summary>
    public enum En_InShape
    {
        None,
        InPoint,
        InPivot,
        InLine,
    }
}
