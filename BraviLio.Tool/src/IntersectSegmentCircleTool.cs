/*
 * Intersects a line segment with a circle and publishes how many points were found, plus up to two
 * points, as output pins. The constructor registers the pins and sets a default circle and
 * segment. InternalRun checks that an image is present and that the segment is valid, and resets
 * both output points. It then calls Measurement.IntersectionSegmentCircle and turns the returned
 * info code into NumPoints and the points. The image is only checked for presence and takes no
 * part in the geometry.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class IntersectSegmentCircleTool : ToolBase
    {
        /// <summary>
        /// Circle and Segment are serialized with the tool, so their values persist. The image and
        /// the outputs are marked NonSerialized.
        /// </summary>
        [PinType(PinType.Input)]
        public Circle2d Circle { get; set; }

        [PinType(PinType.Input)]
        public LineSegment2d Segment { get; set; }

        /// <summary>
        /// Because the backing field is NonSerialized, this is null after deserialization until an
        /// upstream pin supplies an image.
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public int NumPoints { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d IntersectionPoint0 { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d IntersectionPoint1 { get; set; }

        /// <summary>
        /// Each pin name equals its property name through nameof. The default segment from (20,20)
        /// to (120,120) runs along y = x through the default circle's centre (70,70), so a fresh
        /// tool has a crossing case ready.
        /// </summary>
        public IntersectSegmentCircleTool() : base(null)
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            InputPins.Add(new ToolPin("Segment", nameof(Segment)));
            InputPins.Add(new ToolPin("Circle", nameof(Circle)));
            OutputPins.Add(new ToolPin("NumPoints", nameof(NumPoints)));
            OutputPins.Add(new ToolPin("IntersectionPoint0", nameof(IntersectionPoint0)));
            OutputPins.Add(new ToolPin("IntersectionPoint1", nameof(IntersectionPoint1)));
            Circle = new Circle2d(new Point2d(70, 70), 50);
            Segment = new LineSegment2d(new Point2d(20, 20), new Point2d(120, 120));
            IntersectionPoint0 = new Point2d();
            IntersectionPoint1 = new Point2d();
        }

        protected override ToolRunStatus InternalRun()
        {
            var toolRunStatus = new ToolRunStatus();

            // The error paths return before the outputs are reset, so the points and count keep
            // the values from the previous run.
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

            // Fresh points are created so that a run finding fewer than two points never leaves
            // values from an earlier run in IntersectionPoint1 or IntersectionPoint0.
            IntersectionPoint0 = new Point2d();
            IntersectionPoint1 = new Point2d();
            (int infoCode, Point2d point0, Point2d point1) = Measurement.IntersectionSegmentCircle(Segment, Circle);
            // Codes 1 and 4 give no points, and so does any code not handled below.
            if (infoCode == 1 || infoCode == 4)
            {
                NumPoints = 0;
            }
            else if (infoCode == 2)
            {
                // For code 2 the first point is always taken. The second counts only if both of
                // its coordinates are non-NaN, which gives NumPoints 2 or 1.
                IntersectionPoint0 = point0;
                // 取两个点
                if (!(double.IsNaN(point1.X) || double.IsNaN(point1.Y)))
                {
                    IntersectionPoint1 = point1;
                    NumPoints = 2;
                }
                else
                {
                    NumPoints = 1;
                }
            }
            else if (infoCode == 3 || infoCode == 5)
            {
                // For codes 3 and 5 only the first point is used, and IntersectionPoint1 stays the
                // fresh default from above.
                NumPoints = 1;
                IntersectionPoint0 = point0;
            }
            else if (infoCode == 6)
            {
                // For code 6 both points are copied without a NaN check.
                NumPoints = 2;
                IntersectionPoint0 = point0;
                IntersectionPoint1 = point1;
            }
            else
            {
                NumPoints = 0;
            }

            // The run reports Success for every code, including the ones that give zero points.
            toolRunStatus.Message = "";
            toolRunStatus.Result = RunResult.Success;
            return toolRunStatus;
        }
    }
}
