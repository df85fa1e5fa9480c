/*
 * Builds the perpendicular bisector of two points: a line through their midpoint at the direction
 * angle plus 90. It runs only with a non-empty image connected, and OnDeserialization resets the
 * non-serialized result after loading.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateLineBisectPointsTool : ToolBase, IDeserializationCallback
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
        public Line2d ResultLine { get; set; }

        public string LineBrush { get; set; }
        public int LineThickness { get; set; }
        public string LineStyle { get; set; }

        public CreateLineBisectPointsTool() : base()
        {
            this.InputPins.Add(new ToolPin("InputImage", "InputImage"));
            this.InputPins.Add(new ToolPin("StartPoint", "StartPoint"));
            this.InputPins.Add(new ToolPin("EndPoint", "EndPoint"));
            this.OutputPins.Add(new ToolPin("ResultLine", "ResultLine"));

            StartPoint = new Point2d(10, 10);
            EndPoint = new Point2d(15, 15);

            LineBrush = "Red";
            LineThickness = 1;
            LineStyle = "";

            ResultLine = new();
        }

        /// <summary>
        /// ResultLine is not serialized, so without this it would be null after loading.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            ResultLine = new();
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

            // The start-to-end direction angle is turned by 90 to get the perpendicular, then
            // folded by AngleUtil.GetAngle180. Coincident points are not checked.
            var angle = AngleUtil.GetAngle(StartPoint.X, StartPoint.Y, (EndPoint.X), EndPoint.Y) + 90;
            angle = AngleUtil.GetAngle180(angle);
            // Midpoint example: the defaults (10,10) and (15,15) give (12.5, 12.5).
            ResultLine = new Line2d(new Point2d((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2), angle);

            runResult.Message = "";
            runResult.Result = RunResult.OK;
            return runResult;
        }
    }
}
