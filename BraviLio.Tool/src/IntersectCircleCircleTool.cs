/*
 * Intersects two 2D circles. The image input is needed only as a precondition: the run fails with
 * Error if it is missing or empty. Measurement.IntersectionCircleCircle returns a point count, two
 * points and a separate status code passed by ref. The status decides IsIntersected, and together
 * with the count it decides NumPoints. The constructor gives two overlapping default circles,
 * radius 50 and centers 50 apart, and empty intersection points.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 圆和圆求交工具
    /// </summary>
    [Serializable]
    public class IntersectCircleCircleTool : ToolBase
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.In)]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 第一个圆
        /// </summary>
        [PinType(PinType.In)]
        public Circle2d CircleA
        {
            get;set;
        }

        /// <summary>
        /// 第二个圆
        /// </summary>
        [PinType(PinType.In)]
        public Circle2d CircleB
        {
            get;set;
        }

        /// <summary>
        /// 几个交点
        /// </summary>
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public int NumPoints
        {
            get;set;
        }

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
        /// 是否有交点
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.Out)]
        public bool IsIntersected { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public IntersectCircleCircleTool() : base()
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            InputPins.Add(new ToolPin("CircleA", nameof(CircleA)));
            InputPins.Add(new ToolPin("CircleB", nameof(CircleB)));

            OutputPins.Add(new ToolPin("IntersectionPoint0", nameof(IntersectionPoint0)));
            OutputPins.Add(new ToolPin("IntersectionPoint1", nameof(IntersectionPoint1)));

            //设置默认值
            CircleA = new Circle2d(new Point2d(100, 100), 50);
            CircleB = new Circle2d(new Point2d(150, 100), 50);

            IntersectionPoint0 = new Point2d();
            IntersectionPoint1 = new Point2d();
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            var result = new ToolRunStatus();
            IsIntersected = false;
            // IsIntersected is already false when this early return happens, but NumPoints and
            // both points keep their values from the previous run.
            if (InputImage == null || InputImage.Empty())
            {
                result.Message = "输入图像为空";
                result.Result = RunResult.Error;
                return result;
            }


            Circle2d circle1 = CircleA;
            Circle2d circle2 = CircleB;

            // The status starts at 0 and is filled in by the measurement through the ref
            // parameter. It is separate from the point count in res.Item1.
            int resultCircelIntersection = 0;
            var res = Measurement.IntersectionCircleCircle(circle1, circle2, ref resultCircelIntersection);
            int num = res.Item1;
            Point2d point = res.Item2;
            Point2d point2 = res.Item3;
            // Status codes 4 and 5 are the only ones treated as no intersection; every other code
            // counts as intersecting.
            IsIntersected = resultCircelIntersection != 4 && resultCircelIntersection != 5;
            if (IsIntersected)
            {
                // NumPoints encodes three cases. An intersecting result with zero points gives -1,
                // an intersecting result with points keeps its count, for example 2, and a
                // non-intersecting result gives 0.
                if (num == 0)
                {
                    NumPoints = -1;
                }
                else
                {
                    NumPoints = num;
                }
            }
            else
            {
                NumPoints = 0;
            }

            // Both points are published in every case, including non-intersecting results; read
            // them together with NumPoints.
            IntersectionPoint0 = point;
            IntersectionPoint1 = point2;


            result.Message = "";
            result.Result = RunResult.Success;

            return result;
        }
    }
}
