/*
 * Pipeline tool that builds a 3D line from point Pt and direction V and publishes it on
 * ResultLine3d. Only an exactly zero direction is rejected, with a Warning.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dLineTool : Tool3D
    {
        public Create3dLineTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(Pt), nameof(Pt)));
            InputPins.Add(new ToolPin(nameof(V), nameof(V)));
            OutputPins.Add(new ToolPin(nameof(ResultLine3d), nameof(ResultLine3d)));
        }

        [PinType(PinType.In)]
        public Point3d Pt { get; set; } = new();

        /// <summary>
        /// Defaults to the Z axis, so the default line runs through the origin along Z.
        /// </summary>
        [PinType(PinType.In)]
        public Vec3d V { get; set; } = new(0, 0, 1);

        [PinType(PinType.Out)]
        public Line3d ResultLine3d { get; set; } = new();

        protected override ToolRunStatus InternalRun()
        {
            // The comparison is exact, so a tiny nonzero vector such as (1e-12, 0, 0) passes. On a
            // Warning the previous ResultLine3d is left in place.
            if (V.X == 0 && V.Y == 0 && V.Z == 0)
            {
                return new ToolRunStatus()
                {
                    Message = $"0向量不能构成一条直线",
                    Result = RunResult.Warning
                };
            }

            ResultLine3d = new Line3d(Pt, V);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}
