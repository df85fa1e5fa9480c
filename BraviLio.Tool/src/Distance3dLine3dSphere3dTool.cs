/*
 * Pipeline tool that measures the 3D distance between a line and a sphere. A run sets Distance to
 * NaN first, then checks that Line forms a valid line, and only then calls the measurement
 * library. A rejected line therefore leaves NaN on the output pin.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dLine3dSphere3dTool : Tool3D
    {
        /// <summary>
        /// 距离
        /// </summary>
        [PinType(PinType.Out)]
        public double Distance { get; set; }

        /// <summary>
        /// 直线
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.Line3d Line { get; set; } = new BraviLio.Core.Line3d();

        /// <summary>
        /// 球
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.Sphere3d Sphere { get; set; } = new BraviLio.Core.Sphere3d();

        /// <summary>
        /// Registers each pin under the same name as the property it exposes.
        /// </summary>
        public Distance3dLine3dSphere3dTool() : base()
        {
            InputPins.Add(new ToolPin("Line", "Line"));
            InputPins.Add(new ToolPin("Sphere", "Sphere"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }

        protected override ToolRunStatus InternalRun()
        {
            Distance = double.NaN;

            // Only the line is validated; the sphere is passed to the library as given.
            if (!BraviLio.Util.Is3DLine(Line))
            {
                return new ToolRunStatus()
                {
                    Message = "Line不能构成一条直线",
                    Result = RunResult.kParamError
                };
            }

            // Success is reported for whatever value the library returns once the line check has
            // passed.
            Distance = App.Measurement3d.DistanceLine3dSphere3d(Line, Sphere);

            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.kSucceed
            };
        }
    }
}
