/*
 * Computes the shortest distance between two line segments and the closest point on each. The
 * constructor registers the image and both segments as inputs and the distance and two points as
 * outputs, then seeds two default segments. InternalRun requires a non-empty image and two valid
 * segments, then calls DistanceGeometry.DistanceSegmentSegment and copies its results onto the
 * outputs. The segments are serialized but the image and outputs are not, so OnDeserialization
 * resets the outputs after loading.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;
using BraviLio.App;


namespace BraviLio.Tool
{
    /*Summary.
    两线段距离
     */


    [Serializable]
    public class DistanceSegmentSegmentTool : ToolBase, IDeserializationCallback
    {
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Input)]
        public LineSegment2d SegmentA { get; set; }

        [PinType(PinType.Input)]
        public LineSegment2d SegmentB { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnSegmentA { get; set; } = new Point2d();

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnSegmentB { get; set; } = new Point2d();



        public DistanceSegmentSegmentTool() : base(null)
        {
            this.InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            this.InputPins.Add(new ToolPin("SegmentA", nameof(SegmentA)));
            this.InputPins.Add(new ToolPin("SegmentB", nameof(SegmentB)));
            this.OutputPins.Add(new ToolPin("Distance", nameof(Distance)));
            this.OutputPins.Add(new ToolPin("PointOnSegmentA", nameof(PointOnSegmentA)));
            this.OutputPins.Add(new ToolPin("PointOnSegmentB", nameof(PointOnSegmentB)));
            // The defaults are two roughly vertical segments, (60,10)-(70,50) and
            // (160,10)-(150,50), so the tool has valid input before it is wired up.
            this.SegmentA = new LineSegment2d(new Point2d(60, 10), new Point2d(70, 50));
            this.SegmentB = new LineSegment2d(new Point2d(160, 10), new Point2d(150, 50));

        }

        public void OnDeserialization(object sender)
        {
            // NaN marks the distance as not yet computed; the points are reset to fresh defaults.
            Distance = Double.NaN;
            PointOnSegmentA = new Point2d();
            PointOnSegmentB = new Point2d();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus result = new ToolRunStatus();
            // A missing or empty image fails with Error even though the distance does not use it.
            if (InputImage == null || InputImage.Empty())
            {
                result.Message = "输入图像为空";
                result.Result = RunResult.Error;
                return result;
            }
            // Each segment is checked separately, A before B, so the message names the segment
            // that failed.
            if (!Util.IsSegment2d(SegmentA))
            {
                result.Message = "SegmentA is not a segment";
                result.Result = RunResult.Error;
                return result;
            }
            if (!Util.IsSegment2d(SegmentB))
            {
                result.Message = "SegmentB is not a segment";
                result.Result = RunResult.Error;
                return result;
            }

            // The second tuple element is the closest point on SegmentA and the third is the
            // closest point on SegmentB. The outputs change only when both checks pass.
            var (distance, PS, PL) = DistanceGeometry.DistanceSegmentSegment(SegmentA, SegmentB);
            PointOnSegmentA = PS;
            PointOnSegmentB = PL;
            Distance = distance;


            result.Message = "";
            result.Result = RunResult.Ok;
            return result;


        }
    }

}
