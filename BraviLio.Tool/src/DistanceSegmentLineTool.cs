/*
 * Computes the shortest distance between a line and a line segment as a pipeline tool. The
 * constructor registers the image, line and segment as input pins and the distance plus the two
 * closest points as outputs, then seeds a default line and segment. InternalRun checks that an
 * image is present and that the segment is valid, passes both shapes to
 * DistanceGeometry.DistanceSegmentLine, and copies its three results onto the output properties.
 * The outputs and the image are not serialized, so OnDeserialization resets the outputs after
 * loading while the configured line and segment are kept.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;
using BraviLio.App;


namespace BraviLio.Tool
{
    /*Summary.
    线段与直线的距离
     */


    [Serializable]
    public class DistanceSegmentLineTool : ToolBase, IDeserializationCallback
    {
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Input)]
        public Line2d Line { get; set; }

        [PinType(PinType.Input)]
        public LineSegment2d Segment { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnSegment { get; set; } = new Point2d();

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnLine { get; set; } = new Point2d();



        public DistanceSegmentLineTool() : base(null)
        {
            this.InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            this.InputPins.Add(new ToolPin("Line", nameof(Line)));
            this.InputPins.Add(new ToolPin("Segment", nameof(Segment)));
            this.OutputPins.Add(new ToolPin("Distance", nameof(Distance)));
            this.OutputPins.Add(new ToolPin("PointOnSegment", nameof(PointOnSegment)));
            this.OutputPins.Add(new ToolPin("PointOnLine", nameof(PointOnLine)));
            // Default shapes let the tool run before any upstream tool supplies geometry: a line
            // built from point (10,10) with 45 as its second argument, and a segment from (160,10)
            // to (120,20).
            this.Line = new Line2d(new Point2d(10, 10), 45);
            this.Segment = new LineSegment2d(new Point2d(160, 10), new Point2d(120, 20));
        }

        public void OnDeserialization(object sender)
        {
            // NaN marks the distance as not computed until the next successful run.
            Distance = Double.NaN;
            PointOnSegment = new Point2d();
            PointOnLine = new Point2d();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus result = new ToolRunStatus();
            // The image is not used in the calculation, but it is still required: a missing or
            // empty image gives an Error status before the segment is checked.
            if (InputImage == null || InputImage.Empty())
            {
                result.Message = "输入图像为空";
                result.Result = RunResult.Error;
                return result;
            }
            if (!Util.IsSegment2d(Segment))
            {
                result.Message = "is not a segment";
                result.Result = RunResult.Error;
                return result;
            }

            // The tuple order is distance, point on segment, point on line. Outputs are only
            // overwritten on this path, so a run that returns early leaves the previous values in
            // place.
            var (distance, PS, PL) = DistanceGeometry.DistanceSegmentLine(Segment, Line);
            PointOnSegment = PS;
            PointOnLine = PL;
            Distance = distance;


            result.Message = "";
            result.Result = RunResult.Ok;
            return result;


        }
    }

}
