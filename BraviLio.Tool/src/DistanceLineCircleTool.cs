/*
 * Pipeline tool that computes the distance between a 2D line and a circle, plus the point on each
 * that the library returns. A non-empty input image must be present before the computation runs,
 * though the image is not passed on. The output points are reset at the start of every run. The
 * line and circle inputs are persisted, while OnDeserialization resets the non-serialized outputs.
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
    /// 计算线圆的距离
    /// </summary>
    [Serializable]
    public class DistanceLineCircleTool : ToolBase,IDeserializationCallback
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 输入线
        /// </summary>
        [PinType(PinType.Input)]
        public Line2d Line { get; set; }

        /// <summary>
        /// 输入圆
        /// </summary>
        [PinType(PinType.Input)]
        public Circle2d Circle { get; set; }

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
        public Point2d PointOnLine { get; set; } = new Point2d();

        /// <summary>
        /// 圆上的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnCircle { get; set; } = new Point2d();

        public DistanceLineCircleTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));

            InputPins.Add(new ToolPin("Line", "Line"));
            InputPins.Add(new ToolPin("Circle", "Circle"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("PointOnLine", "PointOnLine"));
            OutputPins.Add(new ToolPin("PointOnCircle", "PointOnCircle"));
            // Default geometry gives the tool usable inputs before any pins are wired.
            Line = new Line2d(new Point2d(10, 10), 0);
            Circle = new Circle2d(new Point2d(50, 50), 20);
        }


        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            // The points are cleared before the image check. A failed run therefore shows new
            // points while Distance keeps its previous value.
            PointOnLine = new Point2d();
            PointOnCircle = new Point2d();
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }

                (Distance, PointOnLine, PointOnCircle) = DistanceGeometry.DistanceLineCircle(Line, Circle);
                // Success is reported for any result the library returns; neither the line nor the
                // circle is checked beforehand.
                status.Message = "";
                status.Result = RunResult.OK;
                return status;
        }

        /// <summary>
        /// Outputs are non-serialized, so after loading they start from NaN and new points.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            Distance = double.NaN;
            PointOnLine = new Point2d();
            PointOnCircle = new Point2d();            
        }

    }

}
