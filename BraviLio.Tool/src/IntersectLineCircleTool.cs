/*
 * Intersects a 2D line with a 2D circle. An image must be present and non-empty before the run
 * computes anything; otherwise it ends with Error. Measurement.IntersectionLineCircle returns a
 * point count and two points, which are copied to NumPoints, IntersectionPoint0 and
 * IntersectionPoint1. The default line passes through (100,100) with a second argument of 0, and
 * the default circle has center (150,100) and radius 100.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 圆和直线求交工具
    /// </summary>
    [Serializable]
    public class IntersectLineCircleTool : ToolBase
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.In)]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 一条直线
        /// </summary>
        [PinType(PinType.In)]
        public Line2d Line
        {
            get;set;
        }

        /// <summary>
        /// 一个圆
        /// </summary>
        [PinType(PinType.In)]
        public Circle2d Circle
        {
            get;set;
        }

        /// <summary>
        /// 几个交点
        /// </summary>
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public int NumPoints { get; set; }

        /// <summary>
        /// 交点1
        /// </summary>
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public Point2d IntersectionPoint0
        {
            get; set;
        }
        /// <summary>
        /// 交点2
        /// </summary>
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public Point2d IntersectionPoint1
        {
            get; set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public IntersectLineCircleTool() : base()
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            InputPins.Add(new ToolPin("Line", nameof(Line)));
            InputPins.Add(new ToolPin("Circle", nameof(Circle)));

            OutputPins.Add(new ToolPin("IntersectionPoint0", nameof(IntersectionPoint0)));
            OutputPins.Add(new ToolPin("IntersectionPoint1", nameof(IntersectionPoint1)));

            //设置默认值
            Line = new Line2d(new Point2d(100, 100), 0);
            Circle = new Circle2d(new Point2d(150, 100), 100);

            IntersectionPoint0 = new Point2d();
            IntersectionPoint1 = new Point2d();
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            var result = new ToolRunStatus();
            // On this early return all outputs keep their values from the previous run.
            if (InputImage == null || InputImage.Empty())
            {
                result.Message = "输入图像为空";
                result.Result = RunResult.Error;
                return result;
            }

            Line2d line1 = Line;

            Circle2d circle1 = Circle;

            // The result tuple is ordered as count, first point, second point.
            var returnValue2 = Measurement.IntersectionLineCircle(line1, circle1);
            int num = returnValue2.Item1;
            Point2d point = returnValue2.Item2;
            Point2d point2 = returnValue2.Item3;

            // The count is published without change, unlike the circle-circle tool, and both
            // points are published whatever the count is.
            NumPoints = num;
            IntersectionPoint0 = point;
            IntersectionPoint1 = point2;

            result.Message = "";
            result.Result = RunResult.Success;
            return result;
        }
    }
}
