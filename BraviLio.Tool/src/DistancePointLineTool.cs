/*
 * Pipeline tool that computes the distance from a 2D point to a line, plus the line point returned
 * with it. It requires a non-empty input image, which it does not otherwise use, and then calls
 * Measurement.DistancePointLine. The point and line are persisted. The outputs are non-serialized,
 * and OnDeserialization resets them.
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
    ///  【计算点到线的距离】＿工具
    /// </summary>
    [Serializable]
    public class DistancePointLineTool : ToolBase,IDeserializationCallback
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
        /// 输入线
        /// </summary>
        [PinType(PinType.Input)]
        public Line2d Line { get; set; }

        /// <summary>
        /// 输出距离
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }

        /// <summary>
        /// 直线上的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnLine { get; set; }

        /// <summary>
        /// PointOnLine has no initializer, so it is created here to give the pin a value before the
        /// first run.
        /// </summary>
        public DistancePointLineTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Line", "Line"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("PointOnLine", "PointOnLine"));
            PointOnLine = new Point2d();
            Point = new Point2d(10,60);
            Line = new Line2d(new Point2d(10,10), 45);

        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            
            // Outputs are not reset on this path, so a failed run leaves the last Distance and
            // PointOnLine in place.
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }

            (Distance, PointOnLine) = Measurement.DistancePointLine(Point, Line);
            // Any result from the library counts as success; the point and line are not validated
            // first.
            status.Message = "";
            status.Result = RunResult.OK;
            return status;
        }

        /// <summary>
        /// After loading, the outputs get NaN and a new point, since they are not serialized.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            Distance = double.NaN;
            PointOnLine = new Point2d();
            
        }

    }

}
