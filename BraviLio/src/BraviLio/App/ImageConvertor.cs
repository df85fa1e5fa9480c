/*
 * Wraps native image and geometry routines, reached through the U alias, for managed callers. Each
 * method converts its managed arguments into VRI interop structs, makes one native call and
 * converts the results back into VR types or tuples. Image arguments go in as the handle from
 * NativeImage(), and each image result comes back as a new VisionImage around the returned
 * pointer. Some methods release that pointer at once and others hand it to the wrapper. Methods
 * given a PcvlError check it after the call and throw instead of returning.
 */
using System;
using VR = BraviLio.Core;
using VRI = BraviLio.Internal;
using U = BraviLio.Internal.PInvoke.NativeMethods;

namespace BraviLio.App
{
    /// <summary>
    /// Static image helpers with no fields, so calls share no state and can be made in any order.
    /// </summary>
    public class ImageConvertor
    {
        public static VR.VisionImage adjustDepth(VR.VisionImage img)
        {
            // Only the source's native handle is passed; the caller keeps the source image. The
            // returned pointer is wrapped with appendix: true and then deleted on the next lines,
            // so ipDst must not be used after image_delete.
            IntPtr ipDst = U.adjustDepth(img.NativeImage());
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: true);
            U.image_delete(ipDst);
            return visionImage;
        }
        public static string getMatInfo(VR.VisionImage img)
        {
            // Returns the native string unchanged; nothing is wrapped or freed here.
            return U.getMatInfo(img.NativeImage());
        }
        public static VR.VisionImage ConvertToGrey8(VR.VisionImage src)
        {
            // Same wrap-then-delete pattern as adjustDepth.
            IntPtr ipDst = U.ConvertToGrey8(src.NativeImage());
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: true);
            U.image_delete(ipDst);
            return visionImage;
        }
        public static VR.VisionImage ConvertImage(VR.VisionImage src, int mode)
        {
             // err is overwritten by the out parameter. Any code other than PCVL_ERR_OK throws
             // VisionException carrying err before a wrapper is built, so no VisionImage is
             // returned on failure.
             VRI.PcvlError err = new VRI.PcvlError();
            // This overload takes no region and calls the NoRoi entry point; the overload below
            // passes a VisionRect2f built from roi.
            IntPtr ipDst = U.ConvertImageNoRoi(src.NativeImage(), mode, out err);
            if (err.errorCode != VRI.PcvlErrorCode.PCVL_ERR_OK)
            {
                throw new VR.VisionException(err);
            }
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: true);
            U.image_delete(ipDst);

            return visionImage;
        }
        public static VR.VisionImage ConvertImage(VR.VisionImage src, int mode, VR.Rect2f roi)
        {
            VRI.PcvlError err = new VRI.PcvlError();
            // Same error check and wrap-then-delete sequence as the overload without roi; only the
            // native entry point and the extra rectangle differ.
            IntPtr ipDst = U.ConvertImage(src.NativeImage(), mode, new VRI.VisionRect2f(roi), out err);
            if (err.errorCode != VRI.PcvlErrorCode.PCVL_ERR_OK)
            {
                throw new VR.VisionException(err);
            }
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: true);
            U.image_delete(ipDst);
            return visionImage;
        }

        public static VR.VisionImage ReScaleImage(VR.VisionImage src, float ScaleX, float ScaleY)
        {
            // Unlike the methods above, the result is wrapped with appendix: false and ipDst is
            // not deleted here. Keep the two ownership patterns apart when moving code between
            // methods.
            IntPtr ipDst = U.image_ReScale(src.NativeImage(), ScaleX, ScaleY);
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: false);
            return visionImage;
        }

        public static VR.VisionImage CropImage(VR.VisionImage src, VR.Rect2i roi)
        {
            // roi is an integer rectangle, converted to VisionRect2i, while ConvertImage takes a
            // float Rect2f.
            IntPtr ipDst = U.CropImage(src.NativeImage(), new VRI.VisionRect2i(roi));
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: false);
            return visionImage;
        }

        public static float GetDepth(VR.VisionImage src, int x, int y)
        {
            // x and y go straight to the native call with no range check in this method.
            return U.image_GetDepth(src.NativeImage(), x, y);
        }

        public static (float, float) GetDepthAll(VR.VisionImage src, int x, int y)
        {
            // The callee must assign both out parameters, so these zeros never reach the tuple.
            // The tuple is (min, max) in that order.
            float min = 0;
            float max = 0;
            U.image_GetDepthAll(src.NativeImage(), x, y, out min, out max);
            return (min, max);
        }


        public static VR.VisionImage ResizeImage(VR.VisionImage src, double ScaleX, double ScaleY)
        {
            // Scale factors are doubles here and go to image_ReSize_byScale, whereas ReScaleImage
            // takes floats and calls image_ReScale.
            IntPtr ipDst = U.image_ReSize_byScale(src.NativeImage(), ScaleX, ScaleY);
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: false);
            return visionImage;
        }

        public static VR.VisionImage ResizeImage(VR.VisionImage src, VR.Size2i size)
        {
            // Target size is passed as VisionSize2i; the result uses the same appendix: false
            // wrapping as the scale overload.
            IntPtr ipDst = U.image_ReSize_bySize(src.NativeImage(), new VRI.VisionSize2i(size));
            VR.VisionImage visionImage = new VR.VisionImage(ipDst, appendix: false);
            return visionImage;
        }
    }


    /// <summary>
    /// Static 2D geometry helpers. Each converts Point2d, Line2d, LineSegment2d, Circle2d or Rect2f
    /// into its interop struct, calls one native routine, and maps interop points back with
    /// ToPoint2d.
    /// </summary>
    public class Measurement
    {
        /// <summary>
        /// Project point to line, Get the distance between point and line
        /// </summary>
        public static (double, VR.Point2d) DistancePointLine(VR.Point2d point, VR.Line2d line)
        {
            VRI.VisionPoint2d stProjectionPoint = new VRI.VisionPoint2d();
            // The struct is passed by ref, so the default point goes in and the native call writes
            // the projected point back into it.
            var distance = U.DistancePointLine(new VRI.VisionPoint2d(point), new VRI.VisionLine(line), ref stProjectionPoint);

            VR.Point2d pjpt = stProjectionPoint.ToPoint2d();
            return (distance, pjpt);
        }

        public static (double, VR.Point2d, bool) IntersectionLineLine(VR.Line2d lineA, VR.Line2d lineB)
        {
            VRI.VisionPoint2d stIntersectionPoint = new VRI.VisionPoint2d();
            Boolean intersection = false;
            // The native return value is an angle, and the intersection point and flag come back
            // through out parameters. The tuple order is (angle, point, flag).
            double angle = U.IntersectionLineLine(new VRI.VisionLine(lineA), new VRI.VisionLine(lineB), out stIntersectionPoint, out intersection);

            VR.Point2d ipt = stIntersectionPoint.ToPoint2d();

            return (angle, ipt, intersection);
        }


        public static double AngleLineLine(VR.Line2d lineA, VR.Line2d lineB)
        {
            return U.AngleLineLine(new VRI.VisionLine(lineA), new VRI.VisionLine(lineB));
        }


        public static (int, VR.Point2d, VR.Point2d) IntersectionLineRectangle(VR.Line2d lineA, VR.Rect2f rect)
        {
            VRI.VisionPoint2d stIntersectionPoint1 = new VRI.VisionPoint2d();
            VRI.VisionPoint2d stIntersectionPoint2 = new VRI.VisionPoint2d();
            // hitpoints is the native count. Both points are converted and returned whatever that
            // count is; this method clears neither of them.
            var hitpoints = U.IntersectionLineRectangle(new VRI.VisionLine(lineA), new VRI.VisionRect2f(rect), out stIntersectionPoint1, out stIntersectionPoint2);

            VR.Point2d pt0 = stIntersectionPoint1.ToPoint2d(); ;
            VR.Point2d pt1 = stIntersectionPoint2.ToPoint2d(); ;
            return (hitpoints, pt0, pt1);
        }

        public static VR.Point2d Projection(VR.Point2d point, VR.Line2d line)
        {
            VRI.VisionPoint2d stPjPoint = U.Projection(new VRI.VisionPoint2d(point), new VRI.VisionLine(line));
            VR.Point2d pt = stPjPoint.ToPoint2d();
            return pt;
        }

        public static (int, VR.Point2d, VR.Point2d) IntersectionLineCircle(VR.Line2d line, VR.Circle2d circle)
        {
            VRI.VisionPoint2d stIntersectionPoint1 = new VRI.VisionPoint2d();
            VRI.VisionPoint2d stIntersectionPoint2 = new VRI.VisionPoint2d();
            // Same count-plus-two-points shape as IntersectionLineRectangle.
            var hitpoints = U.IntersectionLineCircle(new VRI.VisionLine(line), new VRI.VisionCircle(circle), out stIntersectionPoint1, out stIntersectionPoint2);

            VR.Point2d pt0 = stIntersectionPoint1.ToPoint2d(); ;
            VR.Point2d pt1 = stIntersectionPoint2.ToPoint2d(); ;
            return (hitpoints, pt0, pt1);
        }

        public static (int, VR.Point2d, VR.Point2d) IntersectionCircleCircle(VR.Circle2d circleA, VR.Circle2d circleB, ref int outmode)
        {
            VRI.VisionPoint2d stIntersectionPoint1 = new VRI.VisionPoint2d();
            VRI.VisionPoint2d stIntersectionPoint2 = new VRI.VisionPoint2d();
            // outmode is passed by ref, so the caller's value goes into the native call and any
            // value written back is visible to the caller after return.
            var hitpoints = U.IntersectionCircleCircle(new VRI.VisionCircle(circleA), new VRI.VisionCircle(circleB), ref outmode, out stIntersectionPoint1, out stIntersectionPoint2);

            VR.Point2d pt0 = stIntersectionPoint1.ToPoint2d(); ;
            VR.Point2d pt1 = stIntersectionPoint2.ToPoint2d(); ;
            return (hitpoints, pt0, pt1);
        }

        public static (bool, VR.Point2d) IntersectionSegmentLine(VR.Line2d line, VR.LineSegment2d segment)
        {
            VRI.VisionPoint2d stIntersectionPoint = new VRI.VisionPoint2d();

            // The native routine is named line-then-segment, and the arguments follow that order
            // even though this method's name puts the segment first.
            bool bHit = U.IntersectionLineSegment(new VRI.VisionLine(line), new VRI.VisionLineSegment(segment), out stIntersectionPoint);
            VR.Point2d pt = stIntersectionPoint.ToPoint2d();
            return (bHit, pt);
        }

        public static (int, VR.Point2d, VR.Point2d) IntersectionSegmentCircle(VR.LineSegment2d segment, VR.Circle2d circle)
        {
            VRI.VisionPoint2d stIntersectionPoint1 = new VRI.VisionPoint2d();
            VRI.VisionPoint2d stIntersectionPoint2 = new VRI.VisionPoint2d();
            // Returns the native hit count with both converted points, as the line-circle case
            // does.
            var hitpoints = U.IntersectionSegmentCircle(new VRI.VisionLineSegment(segment), new VRI.VisionCircle(circle), out stIntersectionPoint1, out stIntersectionPoint2);

            VR.Point2d pt0 = stIntersectionPoint1.ToPoint2d(); ;
            VR.Point2d pt1 = stIntersectionPoint2.ToPoint2d(); ;
            return (hitpoints, pt0, pt1);
        }

        public static (bool, VR.Point2d) IntersectionSegmentSegment(VR.LineSegment2d segmentA, VR.LineSegment2d segmentB)
        {
            VRI.VisionPoint2d stIntersectionPoint = new VRI.VisionPoint2d();

            // bHit is the native result, and the point is converted whether or not it is true.
            bool bHit = U.IntersectionSegmentSegment(new VRI.VisionLineSegment(segmentA), new VRI.VisionLineSegment(segmentB), out stIntersectionPoint);
            VR.Point2d pt = stIntersectionPoint.ToPoint2d();
            return (bHit, pt);
        }

        public static void RotatePoint(VR.Point2d pt, double radian, ref VR.Point2d outPt, VR.Point2d center)
        {
            VRI.PcvlError err = new VRI.PcvlError();
            VRI.VisionPoint2d stOutPoint = new VRI.VisionPoint2d();
            // center is the pivot and radian the angle; the rotated point comes back through
            // stOutPoint.
            U.RotatePoint(new VRI.VisionPoint2d(pt), radian, out stOutPoint, new VRI.VisionPoint2d(center), out err);
            if (err.errorCode != VRI.PcvlErrorCode.PCVL_ERR_OK)
            {
                // The exception is a plain Exception and err is not attached, unlike ConvertImage.
                // On this path outPt is left unchanged.
                throw new Exception();
            }
            outPt = stOutPoint.ToPoint2d();
        }

        public static VR.Point2d ProjectionPoint_Line(VR.Point2d pt, VR.Line2d line)
        {
            VRI.VisionPoint2d stProjectedPoint = new VRI.VisionPoint2d();
            // Returns the point through an out parameter, whereas Projection above takes the point
            // as the native return value.
            U.ProjectionPoint_Line(new VRI.VisionPoint2d(pt), new VRI.VisionLine(line), out stProjectedPoint);
            return stProjectedPoint.ToPoint2d();
        }
    }
}
