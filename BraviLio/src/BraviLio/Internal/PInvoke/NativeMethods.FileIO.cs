/*
 * Declares BasaltExtern entry points that read and write images and point clouds by file path,
 * each reporting failure through a ref PcvlError.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// The path goes across as a null-terminated ANSI string, so on Windows, characters outside
        /// the active code page can't reach the native side intact.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pcvl_io_imread(nint image, [MarshalAs(UnmanagedType.LPStr)] string srcPath, int flags, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pcvl_io_imwrite(nint image, [MarshalAs(UnmanagedType.LPStr)] string srcPath, nint parameters, ref PcvlError error);

        /// <summary>
        /// Returns the loaded point cloud as a raw nint that the marshaler does not manage.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint read_point_cloud([MarshalAs(UnmanagedType.LPStr)] string path, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void write_point_cloud(nint pointCloud, [MarshalAs(UnmanagedType.LPStr)] string path, ref PcvlError error);
    }
}
