/*
 * Pipeline tool that computes the distance from a 2D point to a line segment and the segment point
 * returned with it. A run zeroes the outputs, requires a non-empty image, and checks through
 * Util.IsSegment2d that the segment is valid. Only then does it call the library. The results land
 * in locals and are copied to the outputs afterwards. Outputs are non-serialized and are reset
 * after loading.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml.Serialization;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /// <summary>
    /// 计算点到线段的距离
    /// </summary>
    [Serializable]
    public class DistancePointSegmentTool : ToolBase,IDeserializationCallback
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 输入点
        /// </summary>
        [PinType(PinType.Input)]
        public Point2d Point { get; set; }

        /// <summary>
        /// 输入线段
        /// </summary>
        [PinType(PinType.Input)]
        public LineSegment2d Segment { get; set; }

        /// <summary>
        /// 输出距离
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }

        /// <summary>
        /// 线段上的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnSegment { get; set; }

        /// <summary>
        /// The default point and segment are distinct, so the tool produces a result before any
        /// pins are wired.
        /// </summary>
        public DistancePointSegmentTool() : base()
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Segment", "Segment"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("PointOnSegment", "PointOnSegment"));
            Point = new Point2d(10,10);
            Segment = new LineSegment2d(new Point2d(160, 10), new Point2d(120, 50));

            PointOnSegment = new Point2d();
        }
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            // Resetting before any check means every failure path reports 0 and a new point.
            PointOnSegment = new Point2d();
            Distance = 0;
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }

            // The check and the computation both use this one local value.
            var seg = Segment;

            // A segment that fails the check ends the run with Fail before the library is called.
            if (!Util.IsSegment2d(seg))
            {
                status.Message = "is not a segment";
                status.Result = RunResult.Fail;
                return status;
            }

            (double distance, Point2d PointOnSeg) = DistanceGeometry.DistancePointSegment(Point, seg);

            // The distance and point are copied only after the call returns, so the two outputs
            // are always set together.
            Distance = distance;
            PointOnSegment = PointOnSeg;

            status.Message = "";
            status.Result = RunResult.OK;
            return status;
        }

        /// <summary>
        /// The outputs are non-serialized, so after loading they get NaN and a new point.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            Distance = double.NaN;
            PointOnSegment = new Point2d();
            
        }

    }
}
