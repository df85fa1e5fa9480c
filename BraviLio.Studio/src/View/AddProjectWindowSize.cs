/*
 * Two compile-time constants give the new-project window its opening width and height.
 */
namespace BraviLio.Studio.View
{
    /// <summary>
    /// 新建工程窗口打开时的尺寸
    /// </summary>
    public static class AddProjectWindowSize
    {
        public const double WindowWidth = 500;

        public const double WindowHeight = 220;
    }
}
