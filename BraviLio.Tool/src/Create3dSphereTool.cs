/*
 * Pipeline tool that builds a sphere from a Center point and a Radius and publishes it on
 * ResultSphere. Each run replaces the output and reports success; the radius is passed on
 * unchecked.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dSphereTool : Tool3D
    {
        public Create3dSphereTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(Center), nameof(Center)));
            InputPins.Add(new ToolPin(nameof(Radius), nameof(Radius)));
            OutputPins.Add(new ToolPin(nameof(ResultSphere), nameof(ResultSphere)));

            Radius = 1.0;
        }

        [PinType(PinType.In)]
        public Point3d Center { get; set; } = new Point3d();

        [PinType(PinType.In)]
        public double Radius { get; set; } = 1.0;

        [PinType(PinType.Out)]
        public Sphere3d ResultSphere { get; set; } = new Sphere3d();

        protected override ToolRunStatus InternalRun()
        {
            ResultSphere = new Sphere3d(Center, Radius);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}
