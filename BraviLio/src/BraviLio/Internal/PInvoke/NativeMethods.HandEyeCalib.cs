/*
 * Wraps a native hand-eye calibration object as flat C functions around an opaque handle.
 * HandEyeCalib_New1 returns the handle as nint, and every other function here takes it as its
 * first argument. HandEyeCalib_delete releases it, so the handle must not be used after delete.
 * Settings are read and written through get/set pairs (calibration type, directory, pattern size,
 * rotation type and unit, square size, the two RMS thresholds). Frames are added with saveFrame or
 * removed by index with deleteFrame, and compute produces the result with a double error value.
 * start, saveFrame, deleteFrame and compute report failure through a PcvlError passed by
 * reference.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// ret and e are ref, so the caller supplies initialized storage. Native code fills it with
        /// the calibration result and the double e, and any error goes into error.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_compute(nint ptr, ref VisionHandEyeCalibResult ret, ref double e, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_delete(nint ptr);

        /// <summary>
        /// index is unsigned, so a C# int must be cast explicitly. A negative value would wrap to a
        /// large index.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_deleteFrame(nint ptr, uint index, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HandEyeCalib_getCalibType(nint ptr);

        /// <summary>
        /// The runtime builds a managed string from the returned ANSI char pointer and then frees
        /// that pointer with CoTaskMemFree. The native side therefore has to allocate it in a way
        /// that call can release.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string HandEyeCalib_getDir(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HandEyeCalib_getGroupIndex(nint ptr);

        /// <summary>
        /// The pattern size is read into a ref VisionVec2i, while HandEyeCalib_setPatternSize takes
        /// the same struct by value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_getPatternSize(nint ptr, ref VisionVec2i pa);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HandEyeCalib_getPoseIndex(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HandEyeCalib_getRotationType(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HandEyeCalib_getRotationUnit(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double HandEyeCalib_getSquareSizeInMm(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double HandEyeCalib_getThreshRmsR(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double HandEyeCalib_getThreshRmsT(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint HandEyeCalib_New1();

        /// <summary>
        /// Passes an image handle with a float position and angle. ptr2 is ref nint, so native code
        /// can write a handle or pointer back to the caller.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_saveFrame(nint ptr, nint image, VisionPoint3f xyz, VisionVec3f angle, ref nint ptr2, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setCalibType(nint ptr, int value);

        /// <summary>
        /// The string is converted to a null-terminated ANSI copy for the duration of the call.
        /// Characters outside the ANSI code page may not survive that conversion.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setDir(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setPatternSize(nint ptr, VisionVec2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setRotationType(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setRotationUnit(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setSquareSizeInMm(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setThreshRmsR(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_setThreshRmsT(nint ptr, double value);

        /// <summary>
        /// start reports failure through error, while stop has no error parameter and returns
        /// nothing.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_start(nint ptr, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HandEyeCalib_stop(nint ptr);
    }
}
