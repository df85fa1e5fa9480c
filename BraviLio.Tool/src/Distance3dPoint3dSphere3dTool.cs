/*
 * Pipeline tool that returns the distance from a 3D point to a sphere through one
 * measurement-library call. It reports success once the call returns.
 */
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dSphere3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d Point { get; set; } = new Point3d();
        [PinType(PinType.Input)]
        public Sphere3d Sphere { get; set; } = new Sphere3d();

        [PinType(PinType.Output)]
        public double Distance { get; set; }


        public Distance3dPoint3dSphere3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Sphere", "Sphere"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }
        protected override ToolRunStatus InternalRun()
        {
            // The NaN is replaced at once unless the library call throws.
            Distance = double.NaN;

                Distance = Measurement3d.DistancePoint3dSphere3d(Point, Sphere);

                return new ToolRunStatus { Message = "", Result = RunResult.OK };
      
        }
    }
}
