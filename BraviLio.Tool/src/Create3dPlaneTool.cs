/*
 * Pipeline tool that builds a plane from coefficients A, B, C and D and publishes it on
 * ResultPlane3d. Each run replaces the output and reports success without checking the
 * coefficients, so A, B and C may all be zero.
 */
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dPlaneTool : Tool3D
    {
        public Create3dPlaneTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(A), nameof(A)));
            InputPins.Add(new ToolPin(nameof(B), nameof(B)));
            InputPins.Add(new ToolPin(nameof(C), nameof(C)));
            InputPins.Add(new ToolPin(nameof(D), nameof(D)));
            OutputPins.Add(new ToolPin(nameof(ResultPlane3d), nameof(ResultPlane3d)));
        }

        [PinType(PinType.In)]
        public double A { get; set; }

        [PinType(PinType.In)]
        public double B { get; set; }

        /// <summary>
        /// C = 1 and D = -1 match the initial ResultPlane3d, so inputs and output agree before the
        /// first run.
        /// </summary>
        [PinType(PinType.In)]
        public double C { get; set; } = 1;

        [PinType(PinType.In)]
        public double D { get; set; } = -1;

        [PinType(PinType.Out)]
        public Plane3d ResultPlane3d { get; set; } = new Plane3d(0 ,0 ,1 ,-1);

        /// <summary>
        /// Not registered as a pin, and InternalRun does not read it. Both sides start at the
        /// shared default from ToolsDefine.
        /// </summary>
        public Size2d PreviewSize { get; set; } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, 
                                                            ToolsDefine.DefaultPlanePreviewSize);
        
        protected override ToolRunStatus InternalRun()
        {
            ResultPlane3d = new Plane3d(A, B, C, D);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}
