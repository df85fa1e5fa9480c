using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using System.Collections.Generic;

namespace BraviLio.App
{
    /// <summary>
    /// Provides functionality for fitting geometric shapes to sets of points.
    /// </summary>
    public class FitGeometry
    {
        public FitGeometry() { }

        /// <summary>
        /// Fits a line to a set of points using the specified distance metric.
        /// </summary>
        /// <param name="points">The points to fit a line to.</param>
        /// <param name="disType">The distance metric type.</param>
        /// <param name="distParam">Distance parameter for robust fitting.</param>
        /// <param name="reps">Radial accuracy.</param>
        /// <param name="aeps">Angular accuracy.</param>
        /// <returns>The fitted line.</returns>
        public static Line2d FitLine(List<Point2d> points, int disType, double distParam, double reps, double aeps)
        {
            PcvlError errorInfo = new PcvlError();
            VisionLine line = new VisionLine();
            
            NativeMethods.FitLine(
                TypeConverter.Point2d_ListToAry(points),
                points.Count,
                disType,
                distParam,
                reps,
                aeps,
                ref line,
                ref errorInfo);

            if (errorInfo.errorCode != 0)
            {
                throw new VisionException(errorInfo);
            }

            return line.ToLine2d();
        }

        /// <summary>
        /// Fits a circle to a set of points.
        /// </summary>
        /// <param name="points">The points to fit a circle to.</param>
        /// <returns>The fitted circle.</returns>
        public static Circle2d FitCircle(List<Point2d> points)
        {
            PcvlError errorInfo = new PcvlError();
            VisionCircle circle = new VisionCircle();
            
            NativeMethods.FitCircle(
                TypeConverter.Point2d_ListToAry(points),
                points.Count,
                ref circle,
                ref errorInfo);

            if (errorInfo.errorCode != 0)
            {
                throw new VisionException(errorInfo);
            }

            return circle.ToCircle2d();
        }

        /// <summary>
        /// Fits an ellipse to a set of points.
        /// </summary>
        /// <param name="points">The points to fit an ellipse to.</param>
        /// <returns>The fitted ellipse.</returns>
        public static Ellipse2d FitEllipse(List<Point2d> points)
        {
            PcvlError errorInfo = new PcvlError();
            VisionEllipse ellipse = default(VisionEllipse);
            
            NativeMethods.FitEllipse(
                TypeConverter.Point2d_ListToAry(points),
                points.Count,
                ref ellipse,
                ref errorInfo);

            if (errorInfo.errorCode != 0)
            {
                throw new VisionException(errorInfo);
            }

            return ellipse.ToEllipse2d();
        }
    }
}
