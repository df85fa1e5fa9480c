/*
 * Intersects two 2D lines and reports their angle in degrees, the intersection point, and a point
 * count. Like the other 2D intersection tools, it needs a non-empty input image before it runs.
 * Measurement.IntersectionLineLine returns the angle, a point and a parallel flag. A NaN
 * coordinate in the point marks that no single intersection exists. In that case NumPoints is -1
 * for parallel lines and 0 otherwise.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 直线和直线求交工具
    /// </summary>
    [Serializable]
    public class IntersectLineLineTool : ToolBase
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.In)]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 直线A
        /// </summary>
        [PinType(PinType.In)]
        public Line2d LineA
        {
            get;set;
        }

        /// <summary>
        /// 直线B
        /// </summary>
        [PinType(PinType.In)]
        public Line2d LineB
        {
            get;set;
        }

        /// <summary>
        /// 交点数量
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.Out)]
        public int NumPoints { get; set; }

        /// <summary>
        /// 交点
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.Out)]
        public Point2d IntersectionPoint
        {
            get; set;
        }

        /// <summary>
        /// 两直线夹角（单位：度）
        /// </summary>
        [PinType(PinType.Out)]
        public double Angle { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public IntersectLineLineTool() : base()
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            InputPins.Add(new ToolPin("LineA", nameof(LineA)));
            InputPins.Add(new ToolPin("LineB", nameof(LineB)));

            OutputPins.Add(new ToolPin("IntersectionPoint", nameof(IntersectionPoint)));
            OutputPins.Add(new ToolPin("Angle", nameof(Angle)));

            //设置默认值
            IntersectionPoint = new Point2d();
            LineA = new Line2d(new Point2d(100, 100), 0);
            LineB = new Line2d(new Point2d(200, 200), 45);
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            var result = new ToolRunStatus();
            if (InputImage == null || InputImage.Empty())
            {
                result.Message = "输入图像为空";
                result.Result = RunResult.Error;
                return result;
            }

            Line2d line1 = LineA;
            Line2d line2 = LineB;

            // The tuple is ordered as angle, point, parallel flag.
            var returnValue = Measurement.IntersectionLineLine(line1, line2);
            double angle = returnValue.Item1;
            Point2d point = returnValue.Item2;
            bool isParallel = returnValue.Item3;

            Angle = angle;
            // A fresh point is created on every run, so on a no-point result IntersectionPoint
            // holds default coordinates, not the previous intersection.
            IntersectionPoint = new Point2d();

            // A NaN in either coordinate means there is no single intersection; the parallel flag
            // then decides between -1 and 0.
            if (double.IsNaN(point.X) || double.IsNaN(point.Y))
            {
                if (isParallel)
                    NumPoints = -1;
                else
                    NumPoints = 0;
            }
            else
            {
                // The coordinates are copied into the fresh point rather than sharing the object
                // the measurement returned.
                NumPoints = 1;

                IntersectionPoint.X = point.X;
                IntersectionPoint.Y = point.Y;
            }

            result.Message = "";
            result.Result = RunResult.Success;

            return result;
        }
    }
}
