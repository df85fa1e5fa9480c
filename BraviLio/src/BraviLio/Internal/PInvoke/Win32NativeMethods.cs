/*
 * Declares the kernel32 functions that set the default DLL search directories, add a directory to
 * the search path, and remove it again through the cookie that AddDllDirectory returns.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    /// <summary>
    /// kernel32 的 DLL 搜索目录函数
    /// </summary>
    internal static class Win32NativeMethods
    {
        public struct DllDirectoryCookie
        {
            /// <summary>
            /// Holds the pointer-sized handle exactly as AddDllDirectory returned it;
            /// RemoveDllDirectory needs that same value back.
            /// </summary>
            public nint Value;
        }

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool SetDefaultDllDirectories(uint directoryFlags);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern DllDirectoryCookie AddDllDirectory(string newDirectory);

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool RemoveDllDirectory(DllDirectoryCookie cookie);
    }
}
