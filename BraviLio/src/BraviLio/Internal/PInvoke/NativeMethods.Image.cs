/*
 * Wraps a native image object behind an opaque nint handle. image_new1, image_new2 and image_new3
 * create handles: empty, from another image handle, or from width, height, a type code and a
 * native buffer. image_delete releases a handle. The queries read size, format, step, a raw data
 * pointer with its byte size, emptiness and whether pixels can be copied. Two setters attach
 * perspective or orthogonal camera information, and image_get_perspective_camera_info reads
 * perspective information back.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Returns a raw pointer, not a managed buffer. Together with image_data_size it describes
        /// native memory a caller can copy from with Marshal.Copy.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_data(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long image_data_size(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void image_delete(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool image_empty(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int image_format(nint imagePtr);

        /// <summary>
        /// Returns an int and fills the ref struct, so info must be initialized in C# first.
        /// image_has_camera_info is a separate one-byte bool query.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int image_get_perspective_camera_info(nint imagePtr, ref VisionPerspectiveCameraInfo info);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool image_has_camera_info(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int image_height(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_new2(nint image);

        /// <summary>
        /// type is an int code passed through unchanged, and nativeBuffer is handed over as a raw
        /// pointer.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_new3(int width, int height, int type, nint nativeBuffer);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool image_pixel_copyable(nint imagePtr);

        /// <summary>
        /// Both camera setters marshal camId as ANSI, take the timestamp as a 64-bit long and pass
        /// the 4x4 extrinsic matrix by value. The perspective form instead takes fx, fy, cx, cy and
        /// an intrinsic width and height as separate doubles.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void image_set_orthgonal_param_camera_info(nint imagePtr, [MarshalAs(UnmanagedType.LPStr)] string camId, long timestamp, VisionSize2d size2d, VisionPoint2d point2d, VisionMat44d extrinsic);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void image_set_perspective_camera_info(nint imagePtr, [MarshalAs(UnmanagedType.LPStr)] string camId, long timestamp, double fx, double fy, double cx, double cy, double intrinsicWidth, double intrinsicHeight, VisionMat44d extrinsic);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int image_step(nint imagePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int image_width(nint imagePtr);
    }
}
