/*
 * Measures the distance from a 3D point to an oriented bounding box. Point, OrientedBoundingBox
 * and Distance are wired as pins, and both inputs go straight to Measurement3d.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dOrientedBoundingBox3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d Point { get; set; } = new Point3d();
        [PinType(PinType.Input)]
        public OrientedBoundingBox3d OrientedBoundingBox { get; set; } = new OrientedBoundingBox3d(new Pose3d(),new Size3d(1,1,1));

        [PinType(PinType.Output)]
        public double Distance { get; set; }


        public Distance3dPoint3dOrientedBoundingBox3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("OrientedBoundingBox", "OrientedBoundingBox"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }
        protected override ToolRunStatus InternalRun()
        {
            // There is no input check here, so the run reports OK whenever the measurement call
            // returns; the NaN is overwritten at once.
            Distance = double.NaN;

            Distance = Measurement3d.DistancePoint3dOrientedBoundingBox3d(Point, OrientedBoundingBox);

            return new ToolRunStatus { Message = "", Result = RunResult.OK };
        }
    }
}
