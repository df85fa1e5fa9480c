/*
 * Pipeline tool that computes the distance between a 2D line segment and a circle, returning a
 * point on each. A run requires a non-empty image and a segment that passes Util.IsSegment2d, and
 * only then calls the library. Outputs are not reset at the start of a run, so a failed check
 * leaves the previous values on the pins. The segment and circle inputs persist, while
 * OnDeserialization rebuilds the outputs.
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
    /// 计算线段与圆的距离
    /// </summary>
    [Serializable]
    public class DistanceSegmentCircleTool : ToolBase,IDeserializationCallback
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 输入圆
        /// </summary>
        [PinType(PinType.Input)]
        public Circle2d Circle { get; set; }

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
        public Point2d PointOnSegment { get; set; } = new Point2d();

        /// <summary>
        /// 圆上的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnCircle { get; set; } = new Point2d();

        /// <summary>
        /// The default segment runs from (160,10) to (120,50), giving the tool valid inputs before
        /// any pins are wired.
        /// </summary>
        public DistanceSegmentCircleTool() : base()
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));

            InputPins.Add(new ToolPin("Segment", "Segment"));
            InputPins.Add(new ToolPin("Circle", "Circle"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("PointOnSegment", "PointOnSegment"));
            OutputPins.Add(new ToolPin("PointOnCircle", "PointOnCircle"));
            Segment = new LineSegment2d(new Point2d(160, 10), new Point2d(120, 50));
            Circle = new Circle2d(new Point2d(40, 30), 20);
        }
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }

            var seg = Segment;

            // A segment that fails the check ends the run with Fail before the library is called;
            // the circle is not checked.
            if (!Util.IsSegment2d(seg))
            {
                status.Message = "is not a segment";
                status.Result = RunResult.Fail;
                return status;
            }

            (double distance, Point2d PointOnSeg,Point2d PointOnCir) = DistanceGeometry.DistanceSegmentCircle(Segment,Circle);
                
            // Outputs are assigned from the locals only after the call returns, so all three
            // change together.
            PointOnSegment = PointOnSeg;
            PointOnCircle = PointOnCir;

            Distance = distance;

            status.Message = "";
            status.Result = RunResult.OK;
            return status;
        }

        /// <summary>
        /// The outputs are not serialized, so they are set to NaN and new points after loading.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            Distance = double.NaN;
            PointOnSegment = new Point2d();
            PointOnCircle = new Point2d();
        }
    }

}
