/*
 * Wraps a native pattern matcher behind an opaque handle. pm2d_new creates it, pm2d_update_param
 * sets the train and match rectangles, anchor, thresholds, count and ranges, and pm2d_train and
 * pm2d_compute run on image handles. pm2d_delete frees the matcher. pm2d_compute reports a count
 * through its ref int, and that count sizes the array handed to pm2d_copy_result. The model can be
 * exported as a native buffer pointer with a length and loaded back from a byte array.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint pm2d_compute(nint ptr, nint image, ref int count, ref PcvlError error);

        /// <summary>
        /// [In, Out] makes the marshaler copy the struct array back after the call, so values
        /// written natively appear in the managed array. count must not exceed result.Length.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pm2d_copy_result(nint ptr, [In, Out] VisionPM2dResult[] result, int count, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pm2d_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pm2d_delete_results(nint ptr);

        /// <summary>
        /// The byte array is pinned and passed as a pointer with length, so length must not exceed
        /// data.Length.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pm2d_deserialize(nint ptr, byte[] data, int length, ref PcvlError error);

        /// <summary>
        /// Returns a native pointer and writes its length into numBuf. The bytes have to be copied
        /// out, for example with Marshal.Copy, before they can go to pm2d_deserialize.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint pm2d_get_serialize_buffer(nint ptr, ref int numBuf);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint pm2d_new();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint pm2d_train(nint ptr, nint image, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pm2d_update_param(nint ptr, VisionRect2i trainRect, VisionPoint2d trainAnchor, double trainMinMag, VisionRect2i matchRect, double minScore, int approximateCount, VisionVec2d angleRange, VisionVec2d scaleRange, ref PcvlError error);
    }
}
