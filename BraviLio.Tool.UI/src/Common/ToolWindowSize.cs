/*
 * Fixed 1280 by 800 opening size shared by the standalone tool windows.
 */
namespace BraviLio.Tool.UI.Common
{
    /// <summary>
    /// 独立工具窗口（相机、手眼标定、多相机标定与合并、安装助手）打开时的尺寸
    /// </summary>
    public static class ToolWindowSize
    {
        public const double WindowWidth = 1280;

        public const double WindowHeight = 800;
    }
}
