/*
 * Builds an axis-aligned 3D box from a minimum and a maximum corner supplied on input pins. The
 * defaults form a unit cube centred at the origin.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateBoundingBoxTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Point3d MinBound { get; set; } = new Point3d(-0.5, -0.5, -0.5);
        [PinType(PinType.Input)]
        public Point3d MaxBound { get; set; } = new Point3d(0.5, 0.5, 0.5);
        [PinType(PinType.Output)]
        public BoundingBox3d ResultBoundingBox { get; set; } = new(new Point3d(-0.5, -0.5, -0.5), new Point3d(0.5, 0.5, 0.5));

        public CreateBoundingBoxTool() : base()
        {
            this.InputPins.Add(new ToolPin("MinBound", "MinBound"));
            this.InputPins.Add(new ToolPin("MaxBound", "MaxBound"));
            this.OutputPins.Add(new ToolPin("ResultBoundingBox", "ResultBoundingBox"));
        }

        /// <summary>
        /// The corners are passed through unchecked, so a MinBound larger than MaxBound on some
        /// axis reaches the BoundingBox3d constructor as given. The run always reports OK.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            ResultBoundingBox = new(MinBound, MaxBound);
            return new ToolRunStatus
            {
                Message = "",
                Result = RunResult.OK
            };
        }
    }
}
