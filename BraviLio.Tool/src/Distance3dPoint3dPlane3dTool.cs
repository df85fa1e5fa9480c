/*
 * Measures the distance from a 3D point to a plane, exposing Point and Plane as input pins and
 * Distance as the output. PreviewSize carries no pin attribute and plays no part in the run.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dPlane3dTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d Point { get; set; } = new Point3d();
        
        [PinType(PinType.Input)]
        public Plane3d Plane { get ; set; } 

        public Size2d PreviewSize
        {
            get; set; 
        } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, ToolsDefine.DefaultPlanePreviewSize);

        [PinType(PinType.Output)]
        public double Distance { get; set; }

        public Distance3dPoint3dPlane3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Plane", "Plane"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));

            // Plane is assigned in the constructor after the pins are registered, so a new tool
            // starts with a non-null plane.
            Plane= new Plane3d(1, 1, 1, 1);

        }
        protected override ToolRunStatus InternalRun()
        {
            // The plane is not validated; the result is whatever Measurement3d returns, and the
            // status is OK.
            Distance = Double.NaN;

                Distance = Measurement3d.DistancePoint3dPlane3d(Point, Plane);

                return new ToolRunStatus { Message = "", Result = RunResult.OK };
        }
    }
}
