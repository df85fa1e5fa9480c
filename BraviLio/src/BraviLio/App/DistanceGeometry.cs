using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    /// <summary>
    /// Provides functionality for calculating distances between different geometric entities.
    /// </summary>
    public class DistanceGeometry
    {
        public DistanceGeometry() { }

        /// <summary>
        /// Calculates the distance between two circles and returns the closest points on each circle.
        /// </summary>
        /// <param name="circle1">First circle.</param>
        /// <param name="circle2">Second circle.</param>
        /// <returns>A tuple containing the distance and the closest points on each circle.</returns>
        public static (double distance, Point2d pointOnCircle1, Point2d pointOnCircle2) DistanceCircleCircle(Circle2d circle1, Circle2d circle2)
        {
            PcvlError errorInfo = new PcvlError();
            VisionPoint2d p1 = new VisionPoint2d();
            VisionPoint2d p2 = new VisionPoint2d();
            
            double distance = NativeMethods.DistanceCircleCircle(
                new VisionCircle(circle1), 
                new VisionCircle(circle2), 
                ref p1, 
                ref p2, 
                ref errorInfo);

            if (errorInfo.errorCode != 0)
            {
                throw new VisionException(errorInfo);
            }

            Point2d pointOnCircle1 = p1.ToPoint2d();
            Point2d pointOnCircle2 = p2.ToPoint2d();
            
            return (distance, pointOnCircle1, pointOnCircle2);
        }

        /// <summary>
        /// Calculates the distance between a line and a circle.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="circle">The circle.</param>
        /// <returns>A tuple containing the distance and points of closest approach.</returns>
        public static (double distance, Point2d pointOnLine, Point2d pointOnCircle) DistanceLineCircle(Line2d line, Circle2d circle)
        {
            VisionPoint2d p1 = new VisionPoint2d();
            VisionPoint2d p2 = new VisionPoint2d();
            
            double distance = NativeMethods.DistanceLineCircle(
                new VisionLine(line), 
                new VisionCircle(circle), 
                ref p1, 
                ref p2);

            Point2d pointOnLine = p1.ToPoint2d();
            Point2d pointOnCircle = p2.ToPoint2d();
            
            return (distance, pointOnLine, pointOnCircle);
        }

        /// <summary>
        /// Calculates the distance between a point and a circle.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <param name="circle">The circle.</param>
        /// <returns>A tuple containing the distance and the closest point on the circle.</returns>
        public static (double distance, Point2d nearestPoint) DistancePointCircle(Point2d pt, Circle2d circle)
        {
            VisionPoint2d p = new VisionPoint2d();
            
            double distance = NativeMethods.DistancePointCircle(
                new VisionPoint2d(pt), 
                new VisionCircle(circle), 
                ref p);

            Point2d nearestPoint = p.ToPoint2d();
            
            return (distance, nearestPoint);
        }

        /// <summary>
        /// Calculates the distance between a point and a line.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <param name="line">The line.</param>
        /// <returns>A tuple containing the distance and the closest point on the line.</returns>
        public static (double distance, Point2d nearestPoint) DistancePointLine(Point2d pt, Line2d line)
        {
            VisionPoint2d p = new VisionPoint2d();
            
            double distance = NativeMethods.DistancePointLine(
                new VisionPoint2d(pt), 
                new VisionLine(line), 
                ref p);

            Point2d nearestPoint = p.ToPoint2d();
            
            return (distance, nearestPoint);
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="ptA">The first point.</param>
        /// <param name="ptB">The second point.</param>
        /// <returns>A tuple containing the distance and angle.</returns>
        public static (double distance, double angle) DistancePointPoint(Point2d ptA, Point2d ptB)
        {
            PcvlError errorInfo = new PcvlError();
            double angle = 0.0;
            
            double distance = NativeMethods.DistancePointPoint(
                new VisionPoint2d(ptA), 
                new VisionPoint2d(ptB), 
                ref angle, 
                ref errorInfo);
                
            if (errorInfo.errorCode != 0)
            {
                throw new VisionException(errorInfo);
            }
                
            return (distance, angle);
        }

        /// <summary>
        /// Calculates the distance between a point and a line segment.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <param name="line">The line segment.</param>
        /// <returns>A tuple containing the distance and the closest point on the line segment.</returns>
        public static (double distance, Point2d nearestPoint) DistancePointSegment(Point2d pt, LineSegment2d line)
        {
            VisionPoint2d p = new VisionPoint2d();
            
            double distance = NativeMethods.DistancePointSegment(
                new VisionPoint2d(pt), 
                new VisionLineSegment(line), 
                ref p);

            Point2d nearestPoint = p.ToPoint2d();
            
            return (distance, nearestPoint);
        }

        /// <summary>
        /// Calculates the distance between a line segment and a circle.
        /// </summary>
        /// <param name="line">The line segment.</param>
        /// <param name="circle">The circle.</param>
        /// <returns>A tuple containing the distance and points of closest approach.</returns>
        public static (double distance, Point2d pointOnLine, Point2d pointOnCircle) DistanceSegmentCircle(LineSegment2d line, Circle2d circle)
        {
            VisionPoint2d p1 = new VisionPoint2d();
            VisionPoint2d p2 = new VisionPoint2d();
            
            double distance = NativeMethods.DistanceSegmentCircle(
                new VisionLineSegment(line), 
                new VisionCircle(circle), 
                ref p1, 
                ref p2);

            Point2d pointOnLine = p1.ToPoint2d();
            Point2d pointOnCircle = p2.ToPoint2d();
            
            return (distance, pointOnLine, pointOnCircle);
        }

        /// <summary>
        /// Calculates the distance between a line segment and a line.
        /// </summary>
        /// <param name="lineSeg">The line segment.</param>
        /// <param name="line">The line.</param>
        /// <returns>A tuple containing the distance and points of closest approach.</returns>
        public static (double distance, Point2d pointOnSegment, Point2d pointOnLine) DistanceSegmentLine(LineSegment2d lineSeg, Line2d line)
        {
            VisionPoint2d p1 = new VisionPoint2d();
            VisionPoint2d p2 = new VisionPoint2d();
            
            double distance = NativeMethods.DistanceSegmentLine(
                new VisionLineSegment(lineSeg), 
                new VisionLine(line), 
                ref p1, 
                ref p2);

            Point2d pointOnSegment = p1.ToPoint2d();
            Point2d pointOnLine = p2.ToPoint2d();
            
            return (distance, pointOnSegment, pointOnLine);
        }

        /// <summary>
        /// Calculates the distance between two line segments.
        /// </summary>
        /// <param name="lineSegA">The first line segment.</param>
        /// <param name="lineSegB">The second line segment.</param>
        /// <returns>A tuple containing the distance and points of closest approach.</returns>
        public static (double distance, Point2d pointOnSegmentA, Point2d pointOnSegmentB) DistanceSegmentSegment(LineSegment2d lineSegA, LineSegment2d lineSegB)
        {
            VisionPoint2d p1 = new VisionPoint2d();
            VisionPoint2d p2 = new VisionPoint2d();
            
            double distance = NativeMethods.DistanceSegmentSegment(
                new VisionLineSegment(lineSegA), 
                new VisionLineSegment(lineSegB), 
                ref p1, 
                ref p2);

            Point2d pointOnSegmentA = p1.ToPoint2d();
            Point2d pointOnSegmentB = p2.ToPoint2d();
            
            return (distance, pointOnSegmentA, pointOnSegmentB);
        }
    }
}
