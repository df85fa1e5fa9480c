namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 3D 预览的交互方式
    /// </summary>
    public enum InteractiveMode
    {
        Normal,
        Smooth,
        Fast,
    }
}
