/*
 * Measures the distance between two 3D points. StartPoint, EndPoint and Distance are registered as
 * pins in the constructor, and the calculation is passed to Measurement3d.DistancePoint3dPoint3d.
 */
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dPoint3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d StartPoint { get; set; } = new Point3d();

        [PinType(PinType.Input)]
        public Point3d EndPoint { get; set; } = new Point3d(0,0,1);

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }


        public Distance3dPoint3dPoint3dTool() : base()
        {
            InputPins.Add(new ToolPin("StartPoint", "StartPoint"));
            InputPins.Add(new ToolPin("EndPoint", "EndPoint"));          
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }
        protected override ToolRunStatus InternalRun()
        {
            // There is no input check, so this run returns OK after the measurement.
            Distance = double.NaN;

                Distance = Measurement3d.DistancePoint3dPoint3d(StartPoint, EndPoint);

                return new ToolRunStatus { Message = "", Result = RunResult.OK };    
        }        
    }
}
