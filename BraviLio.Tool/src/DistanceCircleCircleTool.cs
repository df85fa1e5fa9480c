/*
 * Pipeline tool that computes the distance between two 2D circles together with a point on each
 * circle. A non-empty input image is required as a gate, but the image itself is not used in the
 * computation. A VisionException from the library becomes a Warning status carrying the
 * exception's message and code. The two circles are persisted. The outputs are non-serialized, and
 * OnDeserialization resets them.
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
    /// 计算两个圆的距离
    /// </summary>
    [Serializable]
    public class DistanceCircleCircleTool : ToolBase,IDeserializationCallback
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 输入圆A
        /// </summary>
        [PinType(PinType.Input)]
        public Circle2d CircleA { get; set; }

        /// <summary>
        /// 输入圆B
        /// </summary>
        [PinType(PinType.Input)]
        public Circle2d CircleB { get; set; }
        /// <summary>
        /// 输出距离
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }

        /// <summary>
        /// 圆A上的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnCircleA { get; set; }

        /// <summary>
        /// 圆B上的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnCircleB { get; set; }


        /// <summary>
        /// Creates the output points up front, so the pins hold a value before the first run.
        /// </summary>
        public DistanceCircleCircleTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));

            InputPins.Add(new ToolPin("CircleA", "CircleA"));
            InputPins.Add(new ToolPin("CircleB", "CircleB"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("PointOnCircleA", "PointOnCircleA"));
            OutputPins.Add(new ToolPin("PointOnCircleB", "PointOnCircleB"));

            PointOnCircleA = new Point2d();
            PointOnCircleB = new Point2d();
            CircleA = new Circle2d(new Point2d(30, 30), 40);
            CircleB = new Circle2d(new Point2d(30, 50), 50);
        }


        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            // A missing image fails the run before the circles are touched. Outputs keep their
            // previous values on this path.
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }

            // The tuple deconstruction assigns all three outputs only after the call returns, so
            // if it throws, none of them is updated.
            try
            {
                (Distance, PointOnCircleA, PointOnCircleB) = DistanceGeometry.DistanceCircleCircle(CircleA,CircleB);
            }
            catch (VisionException ex)
            {
                // Warning rather than Fail separates a rejection by the library from a missing
                // image.
                status.Message = $"{ex.Msg} code: {ex.Status}";
                status.Result = RunResult.Warning;             
                return status;
            }
            status.Message = "";
            status.Result = RunResult.OK;
            return status;
        }

        /// <summary>
        /// The outputs are not serialized, so after loading they get NaN and new points in place of
        /// default values.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            Distance = double.NaN;
            PointOnCircleA = new Point2d();
            PointOnCircleB = new Point2d();
            
        }

    }

}
