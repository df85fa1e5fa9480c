/*
 * Intersects a line segment with a line and publishes IntersectionPoint, NumPoints and
 * IsIntersected. InternalRun clears IsIntersected, checks the image and the segment, and then
 * calls Clear, which marks the point as NaN and sets the count to 0. It then asks
 * Measurement.IntersectionSegmentLine for the result and copies the coordinates into the existing
 * point object. NumPoints ends as 1 for a finite point, -1 when an intersection is reported with a
 * NaN coordinate, and 0 when there is no intersection.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class IntersectSegmentLineTool : ToolBase
    {
        [PinType(PinType.Input)]
        public Line2d Line { get; set; }

        [PinType(PinType.Input)]
        public LineSegment2d Segment { get; set; }

        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public int NumPoints { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d IntersectionPoint { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public bool IsIntersected { get; set; }

        public IntersectSegmentLineTool() : base(null)
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            InputPins.Add(new ToolPin("Segment", nameof(Segment)));
            InputPins.Add(new ToolPin("Line", nameof(Line)));
            OutputPins.Add(new ToolPin("NumPoints", nameof(NumPoints)));
            OutputPins.Add(new ToolPin("IntersectionPoint", nameof(IntersectionPoint)));
            // The default segment from (20,20) to (120,120) is the same one the other intersection
            // tools start with.
            Line = new Line2d(new Point2d(10, 50), 0);
            Segment = new LineSegment2d(new Point2d(20, 20), new Point2d(120, 120));
            IntersectionPoint = new Point2d();
        }

        /// <summary>
        /// Clear writes NaN into the existing point object rather than replacing it, so "no result"
        /// is visible to anything that holds that object. It only creates a new point if the
        /// property was set to null.
        /// </summary>
        private void Clear()
        {
            if (IntersectionPoint is null)
            {
                IntersectionPoint = new Point2d();
            }

            IntersectionPoint.X = Double.NaN;
            IntersectionPoint.Y = Double.NaN;
            NumPoints = 0;
        }



        protected override ToolRunStatus InternalRun()
        {
            var toolRunStatus = new ToolRunStatus();
            // The flag is reset before validation, so both error returns report false.
            IsIntersected = false;

            if (InputImage is null || InputImage.Empty())
            {
                toolRunStatus.Message = $"输入图像为空";
                toolRunStatus.Result = RunResult.Error;
                return toolRunStatus;
            }

            if (!Util.IsSegment2d(Segment))
            {
                toolRunStatus.Message = "is not a segment";
                toolRunStatus.Result = RunResult.Error;
                return toolRunStatus;
            }

            // Clear runs only after validation passes. An error return therefore leaves the
            // previous point and count in place.
            Clear();

            var lineSegment = Segment;
            (bool isIntersect, Point2d point) = Measurement.IntersectionSegmentLine(Line, lineSegment);
            IsIntersected = isIntersect;
            if (isIntersect)
            {
                // This null check protects against a null set through the public setter between
                // Clear and this point.
                if (IntersectionPoint is null)
                {
                    IntersectionPoint = new Point2d();
                }

                IntersectionPoint.X = point.X;
                IntersectionPoint.Y = point.Y;
                // Unlike ==, double.Equals returns true for NaN, so this test does detect a NaN
                // coordinate. NumPoints is then -1 while IsIntersected stays true.
                if (point.X.Equals(Double.NaN) || point.Y.Equals(Double.NaN))
                {
                    NumPoints = -1;
                }
                else
                {
                    NumPoints = 1;

                }
            }
            // The run reports Success whether or not the segment meets the line.
            toolRunStatus.Message = "";
            toolRunStatus.Result = RunResult.Success;
            return toolRunStatus;
        }

    }
}
