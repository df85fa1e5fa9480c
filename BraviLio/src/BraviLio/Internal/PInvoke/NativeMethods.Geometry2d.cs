/*
 * Declares the 2D geometry functions of the native library as static extern methods called with
 * the C calling convention. They compute angles, distances, intersections, projections, point
 * rotation and fits of circles, ellipses and lines. Shapes go in by value as Vision structs.
 * Results come back as the return value, through ref and out parameters that native code writes
 * (closest points, intersection points, fitted shapes), or both. Some calls also take a PcvlError
 * by reference, so native code can report a failure without changing the return type.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double AngleLineLine(VisionLine lineA, VisionLine lineB);

        /// <summary>
        /// Besides the returned distance, native code writes one point on each circle into p1 and
        /// p2. Because they are ref, C# requires them to be assigned before the call. The caller's
        /// values are passed in and overwritten.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistanceCircleCircle(VisionCircle circle1, VisionCircle circle2, ref VisionPoint2d p1, ref VisionPoint2d p2, ref PcvlError errorInfo);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistanceLineCircle(VisionLine line, VisionCircle circle, ref VisionPoint2d p1, ref VisionPoint2d p2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistancePointCircle(VisionPoint2d pt, VisionCircle circle, ref VisionPoint2d p);

        /// <summary>
        /// The projection of the point onto the line comes back through the ref struct, separately
        /// from the returned distance.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistancePointLine(VisionPoint2d point, VisionLine line, ref VisionPoint2d stProjectionPoint);

        /// <summary>
        /// A second result, angle, is written through the ref double alongside the returned
        /// distance. Errors are written into errorInfo rather than signalled by the return value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistancePointPoint(VisionPoint2d ptA, VisionPoint2d ptB, ref double angle, ref PcvlError errorInfo);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistancePointSegment(VisionPoint2d pt, VisionLineSegment line, ref VisionPoint2d p);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistanceSegmentCircle(VisionLineSegment line, VisionCircle circle, ref VisionPoint2d p1, ref VisionPoint2d p2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistanceSegmentLine(VisionLineSegment lineSeg, VisionLine line, ref VisionPoint2d p1, ref VisionPoint2d p2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double DistanceSegmentSegment(VisionLineSegment lineSegA, VisionLineSegment lineSegB, ref VisionPoint2d p1, ref VisionPoint2d p2);

        /// <summary>
        /// count is passed apart from the array because native code receives only a pointer to the
        /// first element of the pinned array. So count must not exceed points.Length. The same
        /// holds for FitEllipse and FitLine.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FitCircle(VisionPoint2d[] points, int count, ref VisionCircle circle, ref PcvlError errorInfo);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FitEllipse(VisionPoint2d[] points, int count, ref VisionEllipse ellipse, ref PcvlError errorInfo);

        /// <summary>
        /// disType, distParam, reps and aeps are passed through unchanged to the native fitter. The
        /// fitted line is written into the ref VisionLine.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FitLine(VisionPoint2d[] points, int count, int disType, double distParam, double reps, double aeps, ref VisionLine line, ref PcvlError errorInfo);

        /// <summary>
        /// Both intersection points are out parameters, so C# does not require them to be
        /// initialized. outmode is ref: its current value goes in and native code may write it
        /// back. The meaning of the int return is defined natively.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IntersectionCircleCircle(VisionCircle circleA, VisionCircle circleB, ref int outmode, out VisionPoint2d stIntersectionPoint1, out VisionPoint2d stIntersectionPoint2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IntersectionLineCircle(VisionLine line, VisionCircle circle, out VisionPoint2d stIntersectionPoint1, out VisionPoint2d stIntersectionPoint2);

        /// <summary>
        /// The intersection flag is marshaled as a one-byte bool (UnmanagedType.I1) to match a C++
        /// bool rather than the four-byte default. The returned double and the flag arrive
        /// separately.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double IntersectionLineLine(VisionLine lineA, VisionLine lineB, out VisionPoint2d stIntersectionPoint, [MarshalAs(UnmanagedType.I1)] out bool intersection);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IntersectionLineRectangle(VisionLine lineA, VisionRect2f rect, out VisionPoint2d stIntersectionPoint1, out VisionPoint2d stIntersectionPoint2);

        /// <summary>
        /// The bool return uses the same one-byte marshaling, so the native return value must be a
        /// single-byte bool. IntersectionSegmentSegment follows the same rule.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IntersectionLineSegment(VisionLine line, VisionLineSegment segment, out VisionPoint2d stIntersectionPoint);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IntersectionSegmentCircle(VisionLineSegment segment, VisionCircle circle, out VisionPoint2d stIntersectionPoint1, out VisionPoint2d stIntersectionPoint2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IntersectionSegmentSegment(VisionLineSegment segmentA, VisionLineSegment segmentB, out VisionPoint2d stIntersectionPoint);

        /// <summary>
        /// Returns the point struct by value, which depends on VisionPoint2d having the same layout
        /// on both sides. ProjectionPoint_Line delivers its point through an out parameter instead.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionPoint2d Projection(VisionPoint2d point, VisionLine line);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ProjectionPoint_Line(VisionPoint2d pt, VisionLine line, out VisionPoint2d stProjectedPoint);

        /// <summary>
        /// The output point sits between the angle and the center in the argument list, so argument
        /// order must follow the native signature exactly. err is out and need not be initialized.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void RotatePoint(VisionPoint2d pt, double radian, out VisionPoint2d stOutPoint, VisionPoint2d center, out PcvlError err);
    }
}
