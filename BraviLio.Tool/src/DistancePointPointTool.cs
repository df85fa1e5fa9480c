/*
 * Computes the distance and angle between two 2D points. Unlike the 3D tools, it derives from
 * ToolBase, takes an optional name, and requires an input image that only gates the run. The
 * constructor registers five pins and seeds default points. A run calls
 * DistanceGeometry.DistancePointPoint and unpacks its tuple into Distance and Angle.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /// <summary>
    /// 【计算两点距离】＿工具
    /// </summary>
    [Serializable]
    public class DistancePointPointTool : ToolBase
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
        public Point2d StartPoint { get; set; }

        /// <summary>
        /// 输入点
        /// </summary>
        [PinType(PinType.Input)]
        public Point2d EndPoint { get; set; }

        /// <summary>
        /// 输出夹角
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Angle { get; set; }

        /// <summary>
        /// 输出距离
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }


        /// <summary>
        /// The optional name is forwarded to ToolBase and is null by default.
        /// </summary>
        public DistancePointPointTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));

            InputPins.Add(new ToolPin("StartPoint", "StartPoint"));
            InputPins.Add(new ToolPin("EndPoint", "EndPoint"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
            OutputPins.Add(new ToolPin("Angle", "Angle"));

            // The defaults (10,10) and (70,40) put the points 60 apart in x and 30 apart in y.
            StartPoint = new Point2d(10,10);
            EndPoint = new Point2d(70, 40) ; 

        }


        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus status = new ToolRunStatus();
            // The image is checked but never used in the calculation. When it is null or empty,
            // the run fails, and Distance and Angle keep their previous values because this method
            // does not reset them.
            if (InputImage == null || InputImage.Empty())
            {
                status.Message = "输入图像为空";
                status.Result = RunResult.Fail;
                return status;
            }

            var result = DistanceGeometry.DistancePointPoint(StartPoint, EndPoint);

            (double distance, double angle) = result;

            Angle = angle;
            Distance = distance;

            status.Message = "";
            status.Result = RunResult.OK;
            return status;
        }
    }
}
