/*
 * Pipeline tool that builds a 3D rectangle from a Pose and a Size2d and publishes it on
 * ResultRectangle3d. Each run replaces the output and reports success without validating the size.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dRectangleTool : Tool3D
    {
        public Create3dRectangleTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(Pose), nameof(Pose)));
            InputPins.Add(new ToolPin(nameof(Size), nameof(Size)));
            OutputPins.Add(new ToolPin(nameof(ResultRectangle3d), nameof(ResultRectangle3d)));
        }

        [PinType(PinType.In)]
        public Pose3d Pose { get; set; } = new Pose3d();

        /// <summary>
        /// The 4 by 2 default matches the initial ResultRectangle3d, so input and output agree
        /// before the first run.
        /// </summary>
        [PinType(PinType.In)]
        public Size2d Size { get; set; } = new Size2d(4, 2);

        [PinType(PinType.Out)]
        public Rectangle3d ResultRectangle3d { get; set; } 
                                                = new Rectangle3d(new Pose3d(), new Size2d(4, 2));

        protected override ToolRunStatus InternalRun()
        {
            ResultRectangle3d = new Rectangle3d(Pose, Size);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}
