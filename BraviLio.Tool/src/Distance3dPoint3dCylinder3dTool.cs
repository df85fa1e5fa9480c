/*
 * Pipeline tool that measures the distance from a 3D point to a 3D cylinder with one library call.
 * Neither input is validated, and the run reports success once the call returns.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dCylinder3dTool : Tool3D
    {
        /// <summary>
        /// 距离
        /// </summary>
        [PinType(PinType.Out)]
        public double Distance { get; set; }

        /// <summary>
        /// 点
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.Point3d Point { get; set; } = new BraviLio.Core.Point3d();

        /// <summary>
        /// 圆柱
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.Cylinder3d Cylinder { get; set; } = new BraviLio.Core.Cylinder3d();

        public Distance3dPoint3dCylinder3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("Cylinder", "Cylinder"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }

        protected override ToolRunStatus InternalRun()
        {
            // The NaN stays on the output only if the library call throws; otherwise the next line
            // replaces it.
            Distance = double.NaN;
            Distance = App.Measurement3d.DistancePoint3dCylinder3d(Point, Cylinder);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.kSucceed
            };
        }
    }
}
