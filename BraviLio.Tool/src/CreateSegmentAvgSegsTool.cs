/*
 * Averages two 2D segments endpoint by endpoint. The result starts at the midpoint of the two
 * start points and ends at the midpoint of the two end points. It runs only when an image is
 * present and both inputs pass Util.IsSegment2d.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateSegmentAvgSegsTool : ToolBase, IDeserializationCallback
    {
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Input)]
        public LineSegment2d SegmentA { get; set; }
        [PinType(PinType.Input)]
        public LineSegment2d SegmentB { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public LineSegment2d ResultSegment { get; set; }

        public string LineBrush { get; set; }
        public int LineThickness { get; set; }
        public string LineStyle { get; set; }

        public CreateSegmentAvgSegsTool() : base()
        {
            this.InputPins.Add(new ToolPin("InputImage", "InputImage"));
            this.InputPins.Add(new ToolPin("SegmentA", "SegmentA"));
            this.InputPins.Add(new ToolPin("SegmentB", "SegmentB"));
            this.OutputPins.Add(new ToolPin("ResultSegment", "ResultSegment"));
            // Default example: A (60,10)-(100,50) and B (160,10)-(120,50) give a result of
            // (110,10)-(110,50).
            SegmentA = new LineSegment2d(new Point2d(60, 10), new Point2d(100, 50));
            SegmentB = new LineSegment2d(new Point2d(160, 10), new Point2d(120, 50));

            LineBrush = "Red";
            LineThickness = 1;
            LineStyle = "";
            ResultSegment = new();
        }

        /// <summary>
        /// ResultSegment is not serialized, so this replaces the null left by the deserializer.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            ResultSegment = new ();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus runResult = new();
            // Checks run in order: image, then SegmentA, then SegmentB. Only the first failure is
            // reported, and ResultSegment keeps its previous value on any failure.
            if (InputImage is null || InputImage.Empty())
            {
                runResult.Message = "输入图像为空";
                runResult.Result = RunResult.Error;
                return runResult;
            }
            if(!Util.IsSegment2d(SegmentA))
            {
                runResult.Message = "SegmentA is not a segment";
                runResult.Result = RunResult.Error; return runResult;
            }
            if (!Util.IsSegment2d(SegmentB))
            {
                runResult.Message = "SegmentB is not a segment";
                runResult.Result = RunResult.Error; return runResult;
            }
            // Starts are paired with starts and ends with ends, so reversing one input's direction
            // changes the result.
            ResultSegment = new LineSegment2d(
                new Point2d((SegmentA.StartPoint.X + SegmentB.StartPoint.X) / 2, (SegmentA.StartPoint.Y + SegmentB.StartPoint.Y) / 2),
                new Point2d((SegmentA.EndPoint.X + SegmentB.EndPoint.X) / 2, (SegmentA.EndPoint.Y + SegmentB.EndPoint.Y) / 2));
            runResult.Message = "";
            runResult.Result = RunResult.OK;
            return runResult;
        }
    }
}
