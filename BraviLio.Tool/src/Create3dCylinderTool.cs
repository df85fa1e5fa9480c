/*
 * Pipeline tool that builds a cylinder from Pose, Radius and Height inputs and publishes it on
 * ResultCylinder. Each run replaces the output and reports success without checking the values, so
 * a zero or negative size is passed on to Cylinder3d unchanged.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dCylinderTool : Tool3D
    {
        public Create3dCylinderTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(Pose), nameof(Pose)));
            InputPins.Add(new ToolPin(nameof(Radius), nameof(Radius)));
            InputPins.Add(new ToolPin(nameof(Height), nameof(Height)));
            OutputPins.Add(new ToolPin(nameof(ResultCylinder), nameof(ResultCylinder)));

            // Both sizes default to 1.0, so the tool yields a cylinder before any input is linked.
            Radius = 1.0;
            Height = 1.0;
        }

        [PinType(PinType.In)]
        public double Radius { get; set; }

        [PinType(PinType.In)]
        public double Height { get; set; }

        [PinType(PinType.In)]
        public Pose3d Pose { get; set; } = new Pose3d();

        [PinType(PinType.Out)]
        public Cylinder3d ResultCylinder { get; set; } = new Cylinder3d();

        protected override ToolRunStatus InternalRun()
        {
            ResultCylinder = new Cylinder3d(Pose, Radius, Height);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}
