namespace BraviLio.Tool.UI
{
    /// <summary>
    /// 为工具创建结果显示控件，没有时返回 null
    /// </summary>
    public interface IResultControlFactory
    {
        IResultControl GetResultControl(ITool tool);
    }
}
