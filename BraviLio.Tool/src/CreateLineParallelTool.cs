/*
 * Builds a line through the input Point with the same angle as the input Line, which makes it
 * parallel to that line. The input line's own point is ignored. It runs only with a non-empty
 * image connected, and the non-serialized result is reset after deserialization.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateLineParallelTool : ToolBase, IDeserializationCallback
    {
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Input)]
        public Line2d Line { get; set; }
        [PinType(PinType.Input)]
        public Point2d Point { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Line2d ResultLine { get; set; }

        public string LineBrush { get; set; }
        public int LineThickness { get; set; }
        public string LineStyle { get; set; }
        public CreateLineParallelTool() : base()
        {
            this.InputPins.Add(new ToolPin("InputImage", "InputImage"));
            this.InputPins.Add(new ToolPin("Point", "Point"));
            // The input pins are registered with Point before Line.
            this.InputPins.Add(new ToolPin("Line", "Line"));
            this.OutputPins.Add(new ToolPin("ResultLine", "ResultLine"));

            // With these defaults, a run gives a line through (10,10) at angle 0.
            Point = new Point2d(10, 10);
            Line= new Line2d(new Point2d(5, 5), 0);

            LineBrush = "Red";
            LineThickness = 1;
            LineStyle = "";
            ResultLine= new Line2d();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus runResult = new();
            // With a missing or empty image this returns Error and ResultLine keeps its previous
            // value.
            if (InputImage is null || InputImage.Empty())
            {
                runResult.Message = "输入图像为空";
                runResult.Result = RunResult.Error;
                return runResult;
            }

            var point = Point;
            // Only Line.Angle is taken from the input line.
            ResultLine = new Line2d(point, Line.Angle);
            runResult.Message = "";
            runResult.Result = RunResult.OK;
            return runResult;
        }

        /// <summary>
        /// ResultLine is not serialized, so this replaces the null left by the deserializer.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            ResultLine = new();
        }
    }
}
