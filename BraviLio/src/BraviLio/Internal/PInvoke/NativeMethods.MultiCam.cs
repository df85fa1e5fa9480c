/*
 * Wraps two native objects behind opaque nint handles: a multi-camera calibration object and a
 * multi-camera fusion object. Each is created by its New1 function, passed as the first argument
 * to all of its other functions, and released by its delete function. The calibration object takes
 * frames as arrays of image handles, has settings for directory, pattern size and square size, and
 * computes a result with an average error. The fusion object holds extrinsics, image size, pixel
 * length, rotation, translation, blur kernel size and a new camera id. It combines per-camera
 * depth and colour image handles into output handles.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// res, avgError and e are ref, so each must be initialized in C#. Native code overwrites
        /// them with the result, the average error and any error information.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_compute(nint ptr, ref VisionMultiCamCalibResult res, ref double avgError, ref PcvlError e);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_delete(nint ptr);

        /// <summary>
        /// The runtime copies the returned ANSI string and frees the native pointer with
        /// CoTaskMemFree, as with the other getDir functions.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string MultiCamCalib_getDir(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MultiCamCalib_getGroupIndex(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_getPatternSize(nint ptr, ref VisionVec2i vis);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double MultiCamCalib_getSquareSizeInMm(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint MultiCamCalib_New1();

        /// <summary>
        /// imgArray holds image handles and is pinned for the call. camCount is passed separately
        /// because native code sees only a pointer, so it must not exceed imgArray.Length.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_saveFrame(nint ptr, nint[] imgArray, int camCount, ref PcvlError e);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_setDir(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_setPatternSize(nint ptr, VisionVec2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_setSquareSizeInMm(nint ptr, double value);

        /// <summary>
        /// Unlike HandEyeCalib_start, this start takes no PcvlError, so a failure cannot come back
        /// through it.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_start(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamCalib_stop(nint ptr);

        /// <summary>
        /// includeColor is marshaled as a one-byte bool. depthArr and colorArr are pinned arrays of
        /// image handles read using camCount. The fused outputs come back through the ref nint
        /// arguments ptrDepth and ptrColor, which must be assigned in C# (for example to
        /// IntPtr.Zero) before the call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_compute(nint ptr, [MarshalAs(UnmanagedType.I1)] bool includeColor, int camCount, nint[] depthArr, nint[] colorArr, ref nint ptrDepth, ref nint ptrColor, ref PcvlError e);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MultiCamFusion_getBlurKernelSize(nint ptr);

        /// <summary>
        /// The fusion getters fill a ref struct while the matching setters take the struct by
        /// value. VisionSize2d serves for image size, pixel length and translation alike, so the
        /// three are distinguished only by the function called.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_getExtrinsics(nint ptr, ref VisionMultiCamExtrinsics vis);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_getImageSize(nint ptr, ref VisionSize2d vis);

        /// <summary>
        /// The new camera id is returned as an ANSI string that the runtime copies and frees.
        /// MultiCamFusion_setNewCamId sends a temporary ANSI copy.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string MultiCamFusion_getNewCamId(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_getPixelLength(nint ptr, ref VisionSize2d vis);

        /// <summary>
        /// The rotation is a plain double both ways, and the blur kernel size a plain int.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double MultiCamFusion_getRotationDegree(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_getTranslation(nint ptr, ref VisionSize2d vis);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint MultiCamFusion_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setBlurKernelSize(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setExtrinsics(nint ptr, VisionMultiCamExtrinsics value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setImageSize(nint ptr, VisionSize2d value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setNewCamId(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setPixelLength(nint ptr, VisionSize2d value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setRotationDegree(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MultiCamFusion_setTranslation(nint ptr, VisionSize2d value);
    }
}
