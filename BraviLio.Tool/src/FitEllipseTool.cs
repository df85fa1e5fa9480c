/*
 * Fits an ellipse to the Points input through FitGeometry. A run fails when the image is empty or
 * fewer than five points are supplied. On success it reports SUCCESS without further checking the
 * fitted shape. After loading, the deserialization callback restores non-null containers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class FitEllipseTool : ToolBase, IDeserializationCallback
    {
        private List<Point2d> points;

        [PinType(PinType.Input)]
        public List<Point2d> Points { get => points; set => points = value; }
        [PinType(PinType.Input)][field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Output)][field: NonSerialized]
        public Ellipse2d ResultEllipse { get; set; }
        public FitEllipseTool()
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("ResultEllipse", "ResultEllipse"));
            // Starts empty, so a new tool fails the five-point check until points are supplied.
            points = new List<Point2d>();
            ResultEllipse = new Ellipse2d();
        }
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus tStatus = new ToolRunStatus();
            if (InputImage == null || InputImage.Empty())
            {
                tStatus.Message = "输入图像为空";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }
            // Five points is the least that fixes a general ellipse, so smaller inputs are
            // rejected before fitting.
            if (Points.Count < 5)
            {
                tStatus.Message = "输入点数量不足";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }
            ResultEllipse = FitGeometry.FitEllipse(points);
            tStatus.Message = "";
            tStatus.Result = RunResult.SUCCESS;
            return tStatus;

        }

        public void OnDeserialization(object sender)
        {
            // Replaces a null points list left by deserialization, so the Count check in
            // InternalRun has a list to read.
            points ??= new List<Point2d>();
            ResultEllipse = new Ellipse2d();
        }
    }

}
