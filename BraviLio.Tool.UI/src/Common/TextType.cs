namespace BraviLio.Tool.UI.Common
{
    /// <summary>
    /// 数值输入框接受的数值类型
    /// </summary>
    public enum TextType
    {
        Int,
        Double,
    }
}
