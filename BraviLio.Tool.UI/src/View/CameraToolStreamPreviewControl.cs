/*
 * Base for stream previews: ExportSnapshot asks for a path with a save dialog and passes it to
 * SaveSnapshot. SaveSnapshot does nothing unless a subclass overrides it, and cancelling the
 * dialog saves nothing.
 */
using System.Windows.Controls;
using Microsoft.Win32;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 相机数据流预览控件基类：导出快照时询问保存路径，再由派生类保存（SaveSnapshot）。
    /// </summary>
    public class CameraToolStreamPreviewControl : UserControl
    {
        /// <summary>
        /// 询问保存路径（filter 为文件类型过滤），取消时不保存
        /// </summary>
        public void ExportSnapshot(string filter)
        {
            var dialog = new SaveFileDialog { Filter = filter };
            if (dialog.ShowDialog() == true)
            {
                SaveSnapshot(dialog.FileName);
            }
        }

        protected virtual void SaveSnapshot(string filePath)
        {
        }
    }
}
