/*
 * Pipeline tool that measures the distance from a 3D point to a 3D bounding box with a single
 * library call. No input is checked, so the run reports success once the call returns.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPoint3dBoundingBox3dTool : Tool3D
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
        /// 包围盒
        /// </summary>
        [PinType(PinType.In)]
        public BraviLio.Core.BoundingBox3d BoundingBox { get; set; } = new BraviLio.Core.BoundingBox3d(new BraviLio.Core.Point3d(), new BraviLio.Core.Point3d(2, 2, 2));

        /// <summary>
        /// The default box spans from the default point to (2,2,2).
        /// </summary>
        public Distance3dPoint3dBoundingBox3dTool() : base()
        {
            InputPins.Add(new ToolPin("Point", "Point"));
            InputPins.Add(new ToolPin("BoundingBox", "BoundingBox"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));
        }

        protected override ToolRunStatus InternalRun()
        {
            // The NaN is overwritten by the next line. It remains on the output only if the
            // library call throws.
            Distance = double.NaN;
            Distance = App.Measurement3d.DistancePoint3dBoundingBox3d(Point, BoundingBox);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.kSucceed
            };
        }
    }
}
