/*
 * Pipeline tool that computes the distance from a 2D point to a circle and the circle point the
 * library returns. A run resets its outputs and then checks, in order, for a non-empty image, a
 * point without NaN coordinates, and a circle with positive radius and a non-NaN centre. It fails
 * at the first problem found. The library is called only after every check passes. Outputs are not
 * serialized and are reset after loading.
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
    /// 计算点到环的距离
    /// </summary>
    [Serializable]
    public class DistancePointCircleTool : ToolBase,IDeserializationCallback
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
        /// 圆周上最近的点
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Point2d PointOnCircle { get; set; } = new Point2d();

        public DistancePointCircleTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Circle", "Circle"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("PointOnCircle", "PointOnCircle"));

            Point = new Point2d(50, 60);
            Circle = new Circle2d(new Point2d(60,50), 50);
        }


        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            // Distance starts at 0 here, so a failed run reports 0 rather than the NaN set after
            // deserialization.
            Distance = 0;
            PointOnCircle = new Point2d();
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }
            // Equals is used because NaN == NaN is false while double.Equals(NaN) is true; for
            // example, the point (NaN, 5) is rejected here.
            if(Point.X.Equals(Double.NaN) || Point.Y.Equals(Double.NaN))
            {
                status.Message = "输入点为空";
                status.Result = RunResult.Fail;
                return status;
            }
            // A radius of 0 or below fails along with a NaN centre; for example, radius 0 is
            // rejected and radius 0.5 passes.
            if (Circle.Radius <= 0 || Circle.Center.X.Equals(Double.NaN) || Circle.Center.Y.Equals(Double.NaN))
            {
                status.Message = "输入圆错误";
                status.Result = RunResult.Fail;
                return status;
            }
            (Distance, PointOnCircle) = DistanceGeometry.DistancePointCircle(Point, Circle);
            status.Message = "";
            status.Result = RunResult.OK;
            return status;
        }

        /// <summary>
        /// Restores the non-serialized outputs to NaN and a new point after loading.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            Distance = double.NaN;
            PointOnCircle = new Point2d();         
        }

    }

}
