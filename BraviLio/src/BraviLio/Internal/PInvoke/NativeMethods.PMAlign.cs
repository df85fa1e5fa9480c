/*
 * Wraps a native alignment tool behind an opaque handle created by PMAlign_New1 and released by
 * PMAlign_delete. PMAlign_createPattern and PMAlign_compute both take an image handle, and compute
 * also takes a second raw handle named vec; both report failure through a PcvlError. The remaining
 * functions are get/set pairs that read and write one setting at a time. They cover angle range,
 * directory, maximum result count and overlap, minimum matched area and score, search region, the
 * sub-pixel flag, and the train origin, rotation, scale, aspect, skew and region values. There is
 * also a getter for a transformation matrix.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// vec is a raw nint, not a managed collection, so native code receives exactly the pointer
        /// the caller passes.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_compute(nint ptr, nint image, nint vec, ref PcvlError error);

        /// <summary>
        /// The pattern is built from the image handle and kept inside the native object, with
        /// errors written into error.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_createPattern(nint ptr, nint image, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_delete(nint ptr);

        /// <summary>
        /// Getters such as this one return the value directly as a double. Each matching setter
        /// below takes the same double unchanged.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getAngleRange(nint ptr);

        /// <summary>
        /// The returned ANSI string is copied into a managed string and the native pointer is freed
        /// with CoTaskMemFree.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string PMAlign_getDir(nint ptr);

        /// <summary>
        /// The maximum result count is an int both ways, unlike the double-valued settings around
        /// it.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int PMAlign_getMaxNumResult(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getMaxOverlap(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getMinMatchedArea(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getMinScore(nint ptr);

        /// <summary>
        /// The search region is read into a ref VisionRRect, which must be initialized in C#, and
        /// written by value with PMAlign_setSearchRegion.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_getSearchRegion(nint ptr, ref VisionRRect value);

        /// <summary>
        /// Both the getter and PMAlign_setSubPixelOptimize marshal bool as a single byte, so the
        /// native side must use a one-byte bool in both directions.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool PMAlign_getSubPixelOptimize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainAspect(nint ptr);

        /// <summary>
        /// The train origin is read and written as two separate doubles, X and Y. The train region
        /// does the same with its origin and lengths.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainOriginX(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainOriginY(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainRegionLengthX(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainRegionLengthY(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainRegionOriginX(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainRegionOriginY(nint ptr);

        /// <summary>
        /// The region rotation and the train rotation are separate settings, each with its own
        /// get/set pair.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainRegionRotation(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainRotation(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainScaleX(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double PMAlign_getTrainSkew(nint ptr);

        /// <summary>
        /// Fills a ref VisionMat33f, a single-precision matrix, unlike the double-valued settings.
        /// The struct must be initialized in C# before the call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_getTransformation(nint ptr, ref VisionMat33f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint PMAlign_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setAngleRange(nint ptr, double value);

        /// <summary>
        /// The directory goes over as a temporary null-terminated ANSI copy, so characters outside
        /// that code page may be altered.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setDir(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setMaxNumResult(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setMaxOverlap(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setMinMatchedArea(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setMinScore(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setSearchRegion(nint ptr, VisionRRect value);

        /// <summary>
        /// value is marshaled as a one-byte bool to match PMAlign_getSubPixelOptimize.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setSubPixelOptimize(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainAspect(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainOriginX(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainOriginY(nint ptr, double value);

        /// <summary>
        /// The region lengths are set as separate X and Y doubles, mirroring
        /// PMAlign_getTrainRegionLengthX and PMAlign_getTrainRegionLengthY.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainRegionLengthX(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainRegionLengthY(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainRegionOriginX(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainRegionOriginY(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainRegionRotation(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainRotation(nint ptr, double value);

        /// <summary>
        /// Only an X scale is exposed. Aspect and skew have their own setters,
        /// PMAlign_setTrainAspect and PMAlign_setTrainSkew.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainScaleX(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void PMAlign_setTrainSkew(nint ptr, double value);
    }
}
