/*
 * Declares the native entry points for six depth-image tools: a height calculator, a plane
 * estimator, a volume calculator, a renderer, a speckle filter and a setup helper. Every
 * declaration binds to the BasaltExtern library with the cdecl convention. The tools share one
 * handle pattern: a New1 function returns an nint, and every other call for that tool takes it as
 * its first argument. Getters and setters then read or change one setting on the object, a compute
 * function runs the tool on an image handle, and delete releases it. The order is therefore
 * create, configure, compute, then delete once, after which the handle must not be passed again.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// VisionPoint2i goes by value, so its managed layout must match the native struct field
        /// for field. No getter returns the added points, so the only way to address one later is
        /// delPoint's int index, and the caller must track the order in which it added them.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_addPoint(nint ptr, VisionPoint2i p);

        /// <summary>
        /// result and error are passed by ref so the native side can write into the caller's
        /// variables, and the caller inspects them after the call returns. isGenHistImage is
        /// marshaled as one byte (I1) to match a one-byte native bool, rather than the default
        /// four-byte Win32 BOOL. hist is also by ref but comes back as a raw nint, so the marshaler
        /// neither wraps nor frees whatever it points to.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_compute(nint ptr, nint image, ref VisionDepthImageHeightCalculatorResult result, [MarshalAs(UnmanagedType.I1)] bool isGenHistImage, ref PcvlError error, ref nint hist);

        /// <summary>
        /// Releases the object made by New1. The handle is a plain nint, so nothing on the managed
        /// side stops a second delete or a later call with the stale value, and both must be
        /// avoided.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_delPoint(nint ptr, int index);

        /// <summary>
        /// Struct-valued getters here fill a caller-supplied variable through ref instead of
        /// returning the struct, while the matching setters, such as setBasePlane, take the struct
        /// by value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_getBasePlane(nint ptr, ref VisionPlane plane);

        /// <summary>
        /// The return is marshaled as one byte to match a native bool. Without I1, the default
        /// marshaling reads a four-byte Win32 BOOL, and the upper three bytes need not be set by a
        /// function that returns a one-byte bool.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool DepthImageHeightCalculator_getHeightRangeFilterEnabled(nint ptr);

        /// <summary>
        /// The low and high bounds are independent doubles, and nothing here checks that low stays
        /// at or below high, so the caller must keep that relationship itself.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DepthImageHeightCalculator_getHeightRangeFilterHigh(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DepthImageHeightCalculator_getHeightRangeFilterLow(nint ptr);

        /// <summary>
        /// Modes cross the boundary as plain int, so any managed enum cast to it must use the same
        /// numeric values as the native side.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthImageHeightCalculator_getHeightRangeFilterMode(nint ptr);

        /// <summary>
        /// The tail fractions and the standard-deviation multiplier are plain doubles with no
        /// managed range check.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DepthImageHeightCalculator_getHighTailFrac(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool DepthImageHeightCalculator_getIncludeHistogramInResult(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DepthImageHeightCalculator_getLowTailFrac(nint ptr);

        /// <summary>
        /// This tool has both a region mode and an ROI mode, each exchanged as int. The ROI shapes
        /// each have their own getter/setter pair, and nothing here ties a mode value to a shape,
        /// so the caller must keep the two consistent.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthImageHeightCalculator_getRegionMode(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_getRoiCircle(nint ptr, ref VisionCircle roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_getRoiEllipse(nint ptr, ref VisionEllipse roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthImageHeightCalculator_getRoiMode(nint ptr);

        /// <summary>
        /// VisionPolygonInt is filled through ref like the other shapes. Its layout, including any
        /// pointer it carries, must match the native definition.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_getRoiPolygon(nint ptr, ref VisionPolygonInt roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_getRoiRect(nint ptr, ref VisionRect2i roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_getRoiRRect(nint ptr, ref VisionRRect roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DepthImageHeightCalculator_getStdDevMult(nint ptr);

        /// <summary>
        /// Returns the raw handle that every other DepthImageHeightCalculator call takes as ptr.
        /// The caller holds it until it is passed to DepthImageHeightCalculator_delete.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthImageHeightCalculator_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setBasePlane(nint ptr, VisionPlane value);

        /// <summary>
        /// The bool parameter is marshaled as I1 for the same one-byte reason as the getter's
        /// return value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setHeightRangeFilterEnabled(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setHeightRangeFilterHigh(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setHeightRangeFilterLow(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setHeightRangeFilterMode(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setHighTailFrac(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setIncludeHistogramInResult(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setLowTailFrac(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRegionMode(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRoiCircle(nint ptr, VisionCircle value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRoiEllipse(nint ptr, VisionEllipse value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRoiMode(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRoiPolygon(nint ptr, VisionPolygonInt value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRoiRect(nint ptr, VisionRect2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setRoiRRect(nint ptr, VisionRRect value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageHeightCalculator_setStdDevMult(nint ptr, double value);

        /// <summary>
        /// Takes no histogram flag, unlike the height calculator's compute. The result struct and
        /// error come back through ref.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_compute(nint ptr, nint image, ref VisionDepthImagePlaneEstimatorResult result, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_getRoiCircle(nint ptr, ref VisionCircle roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_getRoiEllipse(nint ptr, ref VisionEllipse roi);

        /// <summary>
        /// In this tool the shape selector is named RoiMask and is exchanged as int. There is no
        /// RoiMode here.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthImagePlaneEstimator_getRoiMask(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_getRoiPolygon(nint ptr, ref VisionPolygonInt roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_getRoiRect(nint ptr, ref VisionRect2i roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_getRoiRRect(nint ptr, ref VisionRRect roi);

        /// <summary>
        /// The handle returned here must be released with DepthImagePlaneEstimator_delete, not with
        /// another tool's delete, because each tool has its own.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthImagePlaneEstimator_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_setRoiCircle(nint ptr, VisionCircle value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_setRoiEllipse(nint ptr, VisionEllipse value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_setRoiMask(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_setRoiPolygon(nint ptr, VisionPolygonInt value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_setRoiRect(nint ptr, VisionRect2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImagePlaneEstimator_setRoiRRect(nint ptr, VisionRRect value);

        /// <summary>
        /// Same compute shape as the plane estimator: an image handle in, a result struct and error
        /// written through ref.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_compute(nint ptr, nint image, ref VisionDepthImageVolumeCalculatorToolResult result, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_getBasePlane(nint ptr, ref VisionPlane plane);

        /// <summary>
        /// LeastHeight is an unsigned 32-bit value on both the getter and the setter.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern uint DepthImageVolumeCalculatorTool_getLeastHeight(nint ptr);

        /// <summary>
        /// This tool has a single rectangular ROI rather than the several shape variants the other
        /// two tools expose.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_getRoi(nint ptr, ref VisionRect2i roi);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthImageVolumeCalculatorTool_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_setBasePlane(nint ptr, VisionPlane value);

        /// <summary>
        /// The value is uint, so a negative managed number only gets through an explicit unchecked
        /// cast, which wraps it; for example, -1 becomes 4294967295.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_setLeastHeight(nint ptr, uint value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthImageVolumeCalculatorTool_setRoi(nint ptr, VisionRect2i value);

        /// <summary>
        /// Returns its output as a raw nint instead of filling a caller-supplied image, and takes
        /// no error argument. The marshaler neither wraps nor frees the returned pointer.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthRender_Compute(nint ptr, nint image);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthRender_delete(nint ptr);

        /// <summary>
        /// Color type, range mode and both distances are exchanged as int, so enum values must
        /// match the native numbering.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthRender_GetColorType(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthRender_GetMaxDistance(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthRender_GetMinDistance(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthRender_GetRangeMode(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthRender_New1();

        /// <summary>
        /// Sets both bounds in one call, whereas SetMinDistance and SetMaxDistance below each
        /// change only one bound.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthRender_SetColorRange(nint ptr, int minDis, int maxDis);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthRender_SetColorType(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthRender_SetMaxDistance(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthRender_SetMinDistance(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthRender_SetRangeMode(nint ptr, int value);

        /// <summary>
        /// newVal, maxSpeckleSize and maxDiff are passed as call arguments here, and they also
        /// exist as stored settings with their own getters and setters. The output comes back as a
        /// raw nint.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthSpeckleFilter_Compute(nint ptr, nint image, int newVal, int maxSpeckleSize, int maxDiff);

        /// <summary>
        /// maxDistance is an int in this call, but the stored MaxDistance setting is a double. A
        /// caller forwarding the setting must convert it, and a C# cast truncates, so 2.7 becomes
        /// 2.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthSpeckleFilter_ComputeP3d(nint ptr, nint image, int maxSpeckleSize, int maxDistance);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthSpeckleFilter_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthSpeckleFilter_getMaxDiff(nint ptr);

        /// <summary>
        /// This getter returns a double, unlike the int maxDistance that ComputeP3d takes.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DepthSpeckleFilter_getMaxDistance(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthSpeckleFilter_getMaxSpeckleSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DepthSpeckleFilter_getNewVal(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthSpeckleFilter_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthSpeckleFilter_setMaxDiff(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthSpeckleFilter_setMaxDistance(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthSpeckleFilter_setMaxSpeckleSize(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DepthSpeckleFilter_setNewVal(nint ptr, int value);

        /// <summary>
        /// Returns a raw nint and writes four outputs through ref: a plane, a projection-center
        /// point, a centerDepth and the error. centerDepth is an unsigned 16-bit value, so it
        /// ranges from 0 to 65535, and all four variables must exist before the call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint SetupHelper_Compute(nint ptr, nint image, ref VisionPlane internalPlane, ref VisionPoint2i internalProjCenter, ref ushort centerDepth, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetupHelper_delete(nint ptr);

        /// <summary>
        /// The H and W coefficients are plain doubles with no managed range check.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double SetupHelper_getHcoef(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double SetupHelper_getWcoef(nint ptr);

        /// <summary>
        /// The caller owns the returned handle until it is passed to SetupHelper_delete.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint SetupHelper_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetupHelper_setHcoef(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetupHelper_setWcoef(nint ptr, double value);
    }
}
