/*
 * Contract for result views that redraw the result image and result info separately.
 */
namespace BraviLio.Tool.UI
{
    /// <summary>
    /// 工具结果显示控件：重新绘制结果图像与结果信息
    /// </summary>
    public interface IResultControl
    {
        void UpdateResultImage();

        void UpdateResultInfo();
    }
}
