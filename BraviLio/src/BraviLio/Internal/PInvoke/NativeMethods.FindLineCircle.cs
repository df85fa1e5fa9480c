/*
 * Declares BasaltExtern entry points for two edge-fitting tools, one fitting a circle and one
 * fitting a line, whose settings describe calipers. Both follow the handle pattern used by the
 * depth tools: a constructor returns an nint, getters and setters act on it, a compute call runs
 * on an image handle, and delete releases it. The names differ between the tools: the constructors
 * are FindCircle_new and FindLine_New1, and the compute calls are FindCircle_compute and
 * FindLine_findLine. Pair them by exact name.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// The fitted circle and the error are written through ref. vecResults and vecScores are
        /// raw nint with no marshaling, so they must point to valid native objects for the whole
        /// call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_compute(nint ptr, nint image, ref VisionCircle circle, nint vecResults, nint vecScores, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_delete(nint ptr);

        /// <summary>
        /// The begin and end angles are plain doubles. Nothing here checks their order or range.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindCircle_getBeginAngle(nint ptr);

        /// <summary>
        /// Direction, caliper count and filter size are exchanged as int, so enum values must match
        /// the native numbering.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FindCircle_getCaliperDirection(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FindCircle_getCaliperNumber(nint ptr);

        /// <summary>
        /// The caliper size is a VisionSize2d filled through ref. The line tool instead uses a
        /// separate length and width.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_getCaliperSize(nint ptr, ref VisionSize2d size);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindCircle_getContrastThreshold(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindCircle_getEndAngle(nint ptr);

        /// <summary>
        /// The expected center is a VisionPoint2f, while the line tool's points use VisionPoint2d.
        /// Each layout must match its own native struct.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_getExpectedCenter(nint ptr, ref VisionPoint2f point);

        /// <summary>
        /// The edge pattern struct is filled through ref here and passed by value to the setter
        /// below.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_getExpectedEdgePattern(nint ptr, ref VisionCaliperToolEdgePattern pattern);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindCircle_getExpectedRadius(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FindCircle_getFilterSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindCircle_getScoreThreshold(nint ptr);

        /// <summary>
        /// The lowercase new is the exact exported name, and the handle it returns is freed with
        /// FindCircle_delete.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint FindCircle_new();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setBeginAngle(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setCaliperDirection(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setCaliperNumber(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setCaliperSize(nint ptr, VisionSize2d value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setContrastThreshold(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setEndAngle(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setExpectedCenter(nint ptr, VisionPoint2f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setExpectedEdgePattern(nint ptr, VisionCaliperToolEdgePattern value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setExpectedRadius(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setFilterSize(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindCircle_setScoreThreshold(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_delete(nint ptr);

        /// <summary>
        /// Has the same shape as FindCircle_compute, except that the fit comes back as a VisionLine
        /// through ref. vecResults and vecScores again pass unmarshaled.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_findLine(nint ptr, nint image, ref VisionLine line, nint vecResults, nint vecScores, ref PcvlError error);

        /// <summary>
        /// The caliper length and width are doubles, and the caliper count is an int.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindLine_getCaliperLen(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FindLine_getCaliperNum(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindLine_getCaliperWidth(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindLine_getContrastThreshold(nint ptr);

        /// <summary>
        /// The start and end points are separate VisionPoint2d values, each read through ref and
        /// set by value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_getEndPoint(nint ptr, ref VisionPoint2d pt);

        /// <summary>
        /// Declared both to return a VisionCaliperToolEdgePattern and to write one into the ref
        /// argument. The line tool names this setting ExpectedEdgeModel, where the circle tool uses
        /// ExpectedEdgePattern.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionCaliperToolEdgePattern FindLine_getExpectedEdgeModel(nint ptr, ref VisionCaliperToolEdgePattern pat);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FindLine_getFilterSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FindLine_getScoreThreshold(nint ptr);

        /// <summary>
        /// The search direction is a plain int, so enum values must match the native numbering.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FindLine_getSearchDirection(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_getStartPoint(nint ptr, ref VisionPoint2d pt);

        /// <summary>
        /// The caller owns the returned handle until it is passed to FindLine_delete.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint FindLine_New1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setCaliperLen(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setCaliperNum(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setCaliperWidth(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setContrastThreshold(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setEndPoint(nint ptr, VisionPoint2d value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setExpectedEdgeModel(nint ptr, VisionCaliperToolEdgePattern value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setFilterSize(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setScoreThreshold(nint ptr, double value);

        /// <summary>
        /// Takes an int just as the getter returns one, with no managed validation of the value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setSearchDirection(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FindLine_setStartPoint(nint ptr, VisionPoint2d value);
    }
}
