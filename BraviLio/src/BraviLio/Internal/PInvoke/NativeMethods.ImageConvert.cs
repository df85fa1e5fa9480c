/*
 * Declares native image operations that take an image handle and, for most of them, return another
 * nint handle. They cover depth adjustment, mode-based conversion with or without a region,
 * ConvertToGrey8, cropping by an integer rectangle, and rescaling or resizing by scale factors or
 * a target size. Two calls read depth values at a pixel, and getMatInfo returns a text description
 * marshaled from an ANSI pointer.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint adjustDepth(nint image);

        /// <summary>
        /// err is out, so the caller need not initialize it. ConvertImageNoRoi has the same shape
        /// without the float rectangle.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint ConvertImage(nint image, int mode, VisionRect2f roi, out PcvlError err);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint ConvertImageNoRoi(nint image, int mode, out PcvlError err);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint ConvertToGrey8(nint image);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint CropImage(nint image, VisionRect2i roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string getMatInfo(nint image);

        /// <summary>
        /// x and y are ints. image_GetDepthAll returns two floats, min and max, through out
        /// parameters instead of a single value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float image_GetDepth(nint image, int x, int y);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void image_GetDepthAll(nint image, int x, int y, out float min, out float max);

        /// <summary>
        /// image_ReScale takes float factors while image_ReSize_byScale takes doubles, and
        /// image_ReSize_bySize takes an integer size struct instead.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_ReScale(nint image, float scaleX, float scaleY);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_ReSize_byScale(nint image, double scaleX, double scaleY);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint image_ReSize_bySize(nint image, VisionSize2i size);
    }
}
