/*
 * Intersects two line segments and publishes IntersectionPoint, NumPoints and IsIntersected.
 * InternalRun resets all three outputs first, then checks the image and each segment, reporting
 * which segment is invalid. It then takes the flag and point from
 * Measurement.IntersectionSegmentSegment. NumPoints is 1 for an intersection with finite
 * coordinates, -1 for an intersection with a NaN coordinate, and 0 otherwise.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class IntersectSegmentSegmentTool : ToolBase
    {
        [PinType(PinType.Input)]
        public LineSegment2d SegmentA { get; set; }

        [PinType(PinType.Input)]
        public LineSegment2d SegmentB { get; set; }

        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public int NumPoints { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d IntersectionPoint { get; set; }

        /// <summary>
        /// IsIntersected has no NonSerialized marker, unlike the other outputs, so its last value
        /// is serialized with the tool.
        /// </summary>
        [PinType(PinType.Output)]
        public bool IsIntersected { get; set; }

        public IntersectSegmentSegmentTool() : base(null)
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            InputPins.Add(new ToolPin("SegmentA", nameof(SegmentA)));
            InputPins.Add(new ToolPin("SegmentB", nameof(SegmentB)));
            OutputPins.Add(new ToolPin("NumPoints", nameof(NumPoints)));
            OutputPins.Add(new ToolPin("IntersectionPoint", nameof(IntersectionPoint)));
            // The defaults cross. A runs along y = x, and B, from (120,20) to (50,120), meets that
            // line where 120 − 70t = 20 + 100t, which gives t ≈ 0.588 and a crossing near (78.8,
            // 78.8).
            SegmentA = new LineSegment2d(new Point2d(20, 20), new Point2d(120, 120));
            SegmentB = new LineSegment2d(new Point2d(120, 20), new Point2d(50, 120));
            IntersectionPoint = new Point2d();
        }

        protected override ToolRunStatus InternalRun()
        {
            var toolRunStatus = new ToolRunStatus();

            // The outputs are reset before any check, so every error return leaves an empty point,
            // a count of 0 and a false flag.
            IntersectionPoint = new Point2d();
            NumPoints = 0;
            IsIntersected = false;

            if (InputImage is null || InputImage.Empty())
            {
                toolRunStatus.Message = $"输入图像为空";
                toolRunStatus.Result = RunResult.Error;
                return toolRunStatus;
            }

            if (!Util.IsSegment2d(SegmentA))
            {
                toolRunStatus.Message = "SegmentA is not a segment";
                toolRunStatus.Result = RunResult.Error;
                return toolRunStatus;
            }

            if (!Util.IsSegment2d(SegmentB))
            {
                toolRunStatus.Message = "SegmentB is not a segment";
                toolRunStatus.Result = RunResult.Error;
                return toolRunStatus;
            }

            (bool isIntersect, Point2d point) = Measurement.IntersectionSegmentSegment(SegmentA, SegmentB);
            // The returned point is stored even when there is no intersection, so
            // IntersectionPoint holds whatever Measurement produced in that case.
            IntersectionPoint = point;
            IsIntersected = isIntersect;
            if (isIntersect)
            {
                // An intersection reported with a NaN coordinate gives NumPoints -1, while
                // IsIntersected stays true.
                if (!(double.IsNaN(point.X) || double.IsNaN(point.Y)))
                {
                    NumPoints = 1;
                }
                else
                {
                    NumPoints = -1;
                }
            }
            else
            {
                NumPoints = 0;
            }

            toolRunStatus.Message = "";
            toolRunStatus.Result = RunResult.Success;
            return toolRunStatus;
        }

    }
}
