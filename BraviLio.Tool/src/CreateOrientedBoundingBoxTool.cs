/*
 * Builds a 3D oriented bounding box from a pose and a size supplied on input pins. The defaults
 * are a default Pose3d and a 1×1×1 size.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class CreateOrientedBoundingBoxTool : Tool3D
    {
        [PinType(PinType.Input)]
        public Pose3d Pose { get; set; } = new();
        [PinType(PinType.Input)]
        public Size3d Size { get; set; } = new(1,1,1);
        [PinType(PinType.Output)]
        public OrientedBoundingBox3d ResultOrientedBoundingBox { get; set; } = new(new Pose3d(), new Size3d(1,1,1));

        public CreateOrientedBoundingBoxTool() : base()
        {
            this.InputPins.Add(new ToolPin("Pose", "Pose"));
            this.InputPins.Add(new ToolPin("Size", "Size"));
            this.OutputPins.Add(new ToolPin("ResultOrientedBoundingBox", "ResultOrientedBoundingBox"));
        }

        /// <summary>
        /// Pose and Size are passed through unchecked, and the run always reports OK.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            ResultOrientedBoundingBox = new (Pose, Size);
            return new ToolRunStatus
            {
                Message = "",
                Result = RunResult.OK
            };
        }
    }
}
