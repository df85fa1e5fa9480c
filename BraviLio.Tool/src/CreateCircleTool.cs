/*
 * Produces a 2D circle from a centre and radius on input pins, running only when a non-empty image
 * is connected. The result and the image are not serialized, and OnDeserialization restores a
 * default circle after loading.
 */
using System;
using System.Runtime.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateCircleTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// Not serialized, so after loading it is null until a value arrives on the pin, and runs
        /// fail until then. It is used only as a guard.
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Input)]
        public Point2d CenterPoint { get; set; }
        [PinType(PinType.Input)]
        public double Radius { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Circle2d ResultCircle { get; set; }

        /// <summary>
        /// Stored and serialized but not read by the run logic here.
        /// </summary>
        public string LineBrush { get; set; }
        public int LineThickness { get; set; }
        public string LineStyle { get; set; }

        public CreateCircleTool() : base()
        {
            this.InputPins.Add(new ToolPin("InputImage", "InputImage"));
            this.InputPins.Add(new ToolPin("CenterPoint", "CenterPoint"));
            this.InputPins.Add(new ToolPin("Radius", "Radius"));
            this.OutputPins.Add(new ToolPin("ResultCircle", "ResultCircle"));

            CenterPoint = new Point2d(70, 70);
            Radius = 50;

            LineBrush = "Red";
            LineThickness = 1;
            LineStyle = "";
            ResultCircle = new();
        }

        /// <summary>
        /// With a missing or empty image this returns Error and ResultCircle keeps its previous
        /// value. Radius is not validated, so zero or negative values pass through.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus runResult = new();
            if (InputImage is null || InputImage.Empty())
            {
                runResult.Message = "输入图像为空";
                runResult.Result = RunResult.Error;
                return runResult;
            }
            ResultCircle = new Circle2d(CenterPoint, Radius);

            runResult.Message = "";
            runResult.Result = RunResult.OK;
            return runResult;
        }

        /// <summary>
        /// The deserializer skips ResultCircle, so it would otherwise stay null; this restores an
        /// empty circle.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            ResultCircle = new();
        }
    }
}
