/*
 * Names the operation a mouse drag performs; OperationNone means none.
 */
namespace BraviLio.Tool.UI
{
    /// <summary>
    /// 鼠标拖动时的操作
    /// </summary>
    public enum En_Operation
    {
        OperationNone,
        PivotMove,
        Rotate,
        MoveLine,
    }
}
