/*
 * Fits a circle to a list of points through FitGeometry and outputs it. Runs fail when the image
 * is missing or fewer than three points are given, and report ERROR when the fit yields NaN
 * values. There is no deserialization hook, so ResultCircle stays null after loading until the
 * tool runs.
 */
using System;
using System.Collections.Generic;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class FitCircleTool : ToolBase
    {
        private List<Point2d> points;

        [PinType(PinType.None)]
        public List<Point2d> Points { get => points; set => points = value; }
        [PinType(PinType.Input)][field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Output)][field: NonSerialized]
        public Circle2d ResultCircle { get; set; }
        public FitCircleTool()
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("ResultCircle", "ResultCircle"));
            // The default points (0,25), (25,0) and (50,25) all lie 25 from (25,25), so a fresh
            // tool fits a circle with centre (25,25) and radius 25.
            points = new List<Point2d>();
            points.Add(new Point2d(0.0, 25.0));
            points.Add(new Point2d(25.0, 0.0));
            points.Add(new Point2d(50.0, 25.0));
            ResultCircle = new Circle2d();
        }
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus tStatus = new ToolRunStatus();
            // Reset first, so every failing return leaves an empty circle rather than the previous
            // result.
            ResultCircle = new Circle2d();
            if (InputImage == null || InputImage.Empty())
            {
                tStatus.Message = "输入图像为空";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }
            if (Points.Count < 3)
            {
                tStatus.Message = "输入点数量不足";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }

            ResultCircle = FitGeometry.FitCircle(points);
            // double.Equals, unlike ==, returns true when both values are NaN, so this test does
            // catch a NaN radius or centre.
            if (ResultCircle.Radius.Equals(Double.NaN) || ResultCircle.Center.X.Equals(Double.NaN) || ResultCircle.Center.Y.Equals(Double.NaN))
            {
                tStatus.Message = "拟合失败";
                tStatus.Result = RunResult.ERROR;
                return tStatus;
            }
            else
            {
                tStatus.Message = "";
                tStatus.Result = RunResult.SUCCESS;
                return tStatus;
            }

        }
    }

}
