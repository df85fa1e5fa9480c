/*
 * Measures the distance from a 3D point to a 3D line segment, with pins registered in the
 * constructor under the property names. A run checks the segment's start and end points with
 * Util.Is3DLineSegment before calling Measurement3d.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dLineSegment3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d Point { get; set; } = new Point3d(0,0,0);
        [PinType(PinType.Input)]
        public LineSegment3d LineSegment { get; set; } = new LineSegment3d(new Point3d(10, 0, 0), new Point3d(10, 0, 10));

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public double Distance { get; set; }


        public Distance3dPoint3dLineSegment3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("LineSegment", "LineSegment"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }
        protected override ToolRunStatus InternalRun()
        {
            // On the failure path below, Distance stays NaN and the status carries the error
            // message.
            Distance = double.NaN;

            if (!Util.Is3DLineSegment(LineSegment.StartPoint,LineSegment.EndPoint))
            {
                return new ToolRunStatus
                {
                    Message = "不能构成一条线段",
                    Result = RunResult.Fail
                };
            }

            Distance = Measurement3d.DistancePoint3dLineSegment3d(Point, LineSegment);

            return new ToolRunStatus { Message = "", Result = RunResult.OK };
        }
    }
}
