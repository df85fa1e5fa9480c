/*
 * Measures the distance between the input Plane and Sphere with
 * App.Measurement3d.DistancePlane3dSphere3d and writes it to Distance. The run always reports
 * kSucceed.
 */
using System;
using BraviLio.Core;


namespace BraviLio.Tool
{
    [Serializable]
    public class Distance3dPlane3dSphere3dTool : Tool3D
    {
        /// <summary>
        /// A square preview whose width and height both equal ToolsDefine.DefaultPlanePreviewSize.
        /// </summary>
        public Size2d PreviewSize { get; set; } = new Size2d(Common.ToolsDefine.DefaultPlanePreviewSize, Common.ToolsDefine.DefaultPlanePreviewSize);
        
        /// <summary>
        /// 平面
        /// </summary>
        [PinType(PinType.In)]
        public Plane3d Plane { get; set; }

        /// <summary>
        /// 距离
        /// </summary>
        [PinType(PinType.Out)]
        public double Distance { get; set; }

        /// <summary>
        /// 球
        /// </summary>
        [PinType(PinType.In)]
        public Sphere3d Sphere { get; set; } = new Sphere3d();

        public Distance3dPlane3dSphere3dTool() : base()
        {
            InputPins.Add(new ToolPin("Plane", "Plane"));
            InputPins.Add(new ToolPin("Sphere", "Sphere"));
            OutputPins.Add(new ToolPin("Distance", "Distance"));

            // The plane defaults to coefficients (1,1,1,1), and the sphere to a
            // default-constructed Sphere3d.
            Plane = new Plane3d(1, 1, 1, 1);
        }

        protected override ToolRunStatus InternalRun()
        {
            // Setting NaN first leaves Distance as NaN, not an earlier value, if the measurement
            // call throws.
            Distance = double.NaN;
            Distance = App.Measurement3d.DistancePlane3dSphere3d(Plane, Sphere);
            // Neither input is validated, so any value returned by the measurement counts as
            // success.
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.kSucceed
            };
        }
    }
}
