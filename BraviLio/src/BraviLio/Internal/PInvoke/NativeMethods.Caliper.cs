/*
 * Declares the BasaltExtern entry points for a caliper tool object, all using the Cdecl
 * convention. CaliperTool_New1 returns an nint that fits the first parameter of every other
 * function here, CaliperTool_delete takes only that nint, and CaliperTool_run is the one call that
 * takes an image and reports status through a PcvlError.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CaliperTool_getContrastThreshold(nint ptr);

        /// <summary>
        /// Unlike the other getters, this one both returns a VisionCaliperToolEdgePattern by value
        /// and takes one by ref, so the value can be read from either; the ref argument must be
        /// definitely assigned before the call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionCaliperToolEdgePattern CaliperTool_getExpectedEdgeModel(nint ptr, ref VisionCaliperToolEdgePattern pattern);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CaliperTool_getFilterSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_getRegion(nint ptr, ref VisionCaliperToolProjectionRegion returnObj);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CaliperTool_getScoreThreshold(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint CaliperTool_New1();

        /// <summary>
        /// returnObj is a ref nint that native code can overwrite with a pointer; image, res,
        /// scoreData and gaussianData are bare addresses that must stay valid through the call, and
        /// err is written in place.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_run(nint ptr, nint image, nint res, ref nint returnObj, nint scoreData, nint gaussianData, ref PcvlError err);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_setContrastThreshold(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_setExpectedEdgeModel(nint ptr, VisionCaliperToolEdgePattern value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_setFilterSize(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_setRegion(nint ptr, VisionCaliperToolProjectionRegion value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CaliperTool_setScoreThreshold(nint ptr, double value);
    }
}
