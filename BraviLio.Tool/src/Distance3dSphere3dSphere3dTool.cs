/*
 * Measures a distance between two spheres by passing SphereA and SphereB to Measurement3d. How the
 * radii enter the result is decided there, not in this tool.
 */
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dSphere3dSphere3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Sphere3d SphereA { get; set; } = new Sphere3d();
        [PinType(PinType.Input)]
        public Sphere3d SphereB { get; set; } = new Sphere3d();

        [PinType(PinType.Output)]
        public double Distance { get; set; }


        public Distance3dSphere3dSphere3dTool() : base()
        {
            InputPins.Add(new ToolPin("SphereA", "SphereA"));
            InputPins.Add(new ToolPin("SphereB", "SphereB"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }
        protected override ToolRunStatus InternalRun()
        {
            // There is no input check, so any two spheres, including two default ones, give an OK
            // status.
            Distance = double.NaN;

                Distance = Measurement3d.DistanceSphere3dSphere3d(SphereA, SphereB);

                return new ToolRunStatus { Message = "", Result = RunResult.OK };
        }
    }
}
