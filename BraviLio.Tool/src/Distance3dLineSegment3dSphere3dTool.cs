/*
 * Pipeline tool that measures the 3D distance between a line segment and a sphere. A run resets
 * Distance to NaN and validates the segment's endpoints. Only when the endpoints form a segment
 * does it call the measurement library.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dLineSegment3dSphere3dTool : Tool3D
    {
        /// <summary>
        /// 距离
        /// </summary>
        [PinType(PinType.Out)]
        public double Distance { get; set; }

        /// <summary>
        /// 线
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.LineSegment3d LineSegment { get; set; } = new BraviLio.Core.LineSegment3d(new BraviLio.Core.Point3d(10, 0, 0), new BraviLio.Core.Point3d(10, 0, 10));

        /// <summary>
        /// 球
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.Sphere3d Sphere { get; set; } = new BraviLio.Core.Sphere3d(new BraviLio.Core.Point3d(0, 0, 0), 3);

        /// <summary>
        /// The default segment runs parallel to the z axis at x = 10, from z = 0 to z = 10, so the
        /// tool has valid geometry before any pins are wired.
        /// </summary>
        public Distance3dLineSegment3dSphere3dTool() : base()
        {
            InputPins.Add(new ToolPin("LineSegment", "LineSegment"));
            InputPins.Add(new ToolPin("Sphere", "Sphere"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }

        protected override ToolRunStatus InternalRun()
        {
            // Resetting to NaN first means a rejected segment leaves no value from an earlier run
            // on the output.
            Distance = double.NaN;

            // Validation takes the two endpoints rather than the segment object; the sphere is not
            // checked.
            if (!BraviLio.Util.Is3DLineSegment(LineSegment.StartPoint, LineSegment.EndPoint))
            {
                return new ToolRunStatus()
                {
                    Message = "不能构成一条线段",
                    Result = RunResult.kParamError
                };
            }

            Distance = App.Measurement3d.DistanceSegment3dSphere3d(LineSegment, Sphere);

            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.kSucceed
            };
        }
    }
}
