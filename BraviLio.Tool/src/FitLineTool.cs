/*
 * Fits a line to the Points input through FitGeometry, using a selectable distance type and three
 * numeric tuning inputs. A run fails when the image is empty or fewer than two points are given.
 * Otherwise the fitted line becomes the ResultLine output. The deserialization callback only
 * recreates the output line.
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
    public class FitLineTool : ToolBase, IDeserializationCallback
    {
        private List<Point2d> points;

        [PinType(PinType.Input)]
        public List<Point2d> Points { get => points; set => points = value; }
        [PinType(PinType.Input)]
        public double DistanceParamater { get; set; }
        [PinType(PinType.Input)]
        public double RadialPrecision { get; set; }
        [PinType(PinType.Input)]
        public double AnglePrecision { get; set; }
        [PinType(PinType.Input)][field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Output)][field: NonSerialized]
        public Line2d ResultLine { get; set; }
        [PinType(PinType.Input)]
        public En_DistanceTypes DistanceType { get; set; } = En_DistanceTypes.DIST_L2;

        public FitLineTool()
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("ResultLine", "ResultLine"));
            points = new List<Point2d>();
            // The default points (0,0) and (50,50) let a new tool run and yield the 45-degree line
            // through them.
            points.Add(new Point2d(0, 0));
            points.Add(new Point2d(50, 50));

            ResultLine = new Line2d();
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
            if (Points.Count < 2)
            {
                tStatus.Message = "输入点数量不足";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }
            // DistanceParamater, RadialPrecision and AnglePrecision are passed exactly as set.
            // They stay 0.0 unless assigned.
            ResultLine = FitGeometry.FitLine(points, (int)DistanceType, DistanceParamater, RadialPrecision, AnglePrecision);
            tStatus.Message = "";
            tStatus.Result = RunResult.SUCCESS;
            return tStatus;

        }

        public void OnDeserialization(object sender)
        {
            // ResultLine is not serialized, so it is recreated here to avoid a null output after
            // loading.
            ResultLine = new Line2d();
        }
    }

}
