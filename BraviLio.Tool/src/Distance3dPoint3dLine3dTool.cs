/*
 * Computes the distance from a 3D point to a 3D line as a tool node. The constructor registers
 * pins named after the Point, Line and Distance properties. Each run validates the line with
 * Util.Is3DLine before passing the inputs to Measurement3d.
 */
using System.Security.Cryptography;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dLine3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d Point { get; set; } = new Point3d();
        [PinType(PinType.Input)]
        public Line3d  Line { get; set; } = new Line3d();

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }


        public Distance3dPoint3dLine3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Line", "Line"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }
        protected override ToolRunStatus InternalRun()
        {
            // Reset to NaN first, so a run that fails validation leaves NaN on the output pin
            // rather than a value from an earlier run.
            Distance = double.NaN;
           
            if (!Util.Is3DLine(Line))
            {
                return new ToolRunStatus
                { 
                    Message = "Line不能构成一条直线",
                    Result = RunResult.Fail
                };
            }

            Distance = Measurement3d.DistancePoint3dLine3d(Point, Line); 

            return new ToolRunStatus { Message = "", Result = RunResult.OK };
        }   
    }
}
