namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// Blob 搜索区域形状，数值即 BlobTool.Shape
    /// </summary>
    public enum BlobSearchRoi
    {
        None = 0,
        Rectangle = 1,
    }
}
