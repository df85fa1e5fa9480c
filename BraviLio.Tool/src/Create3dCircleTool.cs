/*
 * Pipeline tool that builds a 3D circle from a Pose input and a Radius input and publishes it on
 * ResultCircle3d. Each run replaces the output with a new circle and reports success; the radius
 * is not checked.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dCircleTool : Tool3D
    {
        public Create3dCircleTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(Pose), nameof(Pose)));
            InputPins.Add(new ToolPin(nameof(Radius), nameof(Radius)));
            OutputPins.Add(new ToolPin(nameof(ResultCircle3d), nameof(ResultCircle3d)));

            // Gives the tool a usable 1.0 radius before any input is linked.
            Radius = 1.0;
        }

        [PinType(PinType.In)]
        public double Radius { get; set; }

        [PinType(PinType.In)]
        public Pose3d Pose { get; set; } = new Pose3d();

        [PinType(PinType.Out)]
        public Circle3d ResultCircle3d { get; set; } = new Circle3d();

        protected override ToolRunStatus InternalRun()
        {
            ResultCircle3d = new Circle3d(Pose, Radius);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}
