/*
 * Builds a 2D segment from a start and an end point on input pins. It runs only when a non-empty
 * image is connected and the two points pass Util.IsSegment2d. The non-serialized result is reset
 * after deserialization.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateSegmentTool : ToolBase, IDeserializationCallback
    {
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Input)]
        public Point2d StartPoint { get; set; }
        [PinType(PinType.Input)]
        public Point2d EndPoint { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public LineSegment2d ResultSegment { get; set; }

        public string LineBrush { get; set; }
        public int LineThickness { get; set; }
        public string LineStyle { get; set; }

        public CreateSegmentTool() : base()
        {
            this.InputPins.Add(new ToolPin("InputImage", "InputImage"));
            this.InputPins.Add(new ToolPin("StartPoint", "StartPoint"));
            this.InputPins.Add(new ToolPin("EndPoint", "EndPoint"));
            this.OutputPins.Add(new ToolPin("ResultSegment", "ResultSegment"));

            StartPoint = new Point2d(20, 20);
            EndPoint = new Point2d(120, 120);

            LineBrush = "Red";
            LineThickness = 1;
            LineStyle = "";

            ResultSegment = new();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus runResult = new();
            // With a missing or empty image this returns Error and ResultSegment keeps its
            // previous value.
            if (InputImage is null || InputImage.Empty())
            {
                runResult.Message = "输入图像为空";
                runResult.Result = RunResult.Error;
                return runResult;
            }

            // The points are validated on a temporary segment before the result is touched. A
            // rejected pair therefore leaves the previous ResultSegment in place.
            if (!Util.IsSegment2d(new LineSegment2d(StartPoint, EndPoint)))
            {
                runResult.Message = "is not a segment";
                runResult.Result = RunResult.Error;
                return runResult;
            }
            ResultSegment = new LineSegment2d(StartPoint, EndPoint);
            runResult.Message = "";
            runResult.Result = RunResult.OK;
            return runResult;
        }

        /// <summary>
        /// ResultSegment is not serialized, so this replaces the null left by the deserializer.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            ResultSegment = new();
        }
    }
}
