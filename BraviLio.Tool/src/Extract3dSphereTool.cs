/*
 * Fits a sphere to a point cloud using either an RMSE fit that takes only FixedRadius or a RANSAC
 * fit that also takes MaxError, MaxIter and MaxDistance. InternalRun returns Ng when no cloud is
 * present. Otherwise it stores the extractor's sphere in Sphere and reports Ok.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
        [Serializable]
        public class Extract3dSphereTool : Tool3D
    {
        public enum ExtractMethodType
        {
            RMSE = 0,
            RANSAC
        }

        /// <summary>
        /// There is no initializer, so the default is RMSE, the zero enum value.
        /// </summary>
        [PinType(PinType.Input)]
        public ExtractMethodType ExtractMethod { set; get; }

        [PinType(PinType.Input)]
        [field: NonSerialized]
        public PointCloud InputPointCloud { get; set; }

        [PinType(PinType.Input)]
        public double FixedRadius { set; get; }

        /// <summary>
        /// Starts as a zero-radius sphere at a default centre so the output exists before the first
        /// run.
        /// </summary>
        [PinType(PinType.Output)]
        public Sphere3d Sphere { set; get; } = new Sphere3d(new Core.Point3d(), 0);

        [PinType(PinType.Input)]
        public double MaxError { set; get; } = 1;
        /// <summary>
        /// MaxIter defaults to 100 here, while the cylinder tool uses 20.
        /// </summary>
        [PinType(PinType.Input)]
        public long MaxIter { set; get; } = 100;
        [PinType(PinType.Input)]
        public double MaxDistance { set; get; } = 5;
        public Extract3dSphereTool() : base(null)
        {
            this.InputPins.Add(new ToolPin("InputPointCloud", nameof(InputPointCloud)));
            this.OutputPins.Add(new ToolPin("Sphere", nameof(Sphere)));
        }

        protected override ToolRunStatus InternalRun()
        {
            if (this.InputPointCloud == null)
                return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Ng };

            Sphere = ExtractMethod switch
            {
                ExtractMethodType.RMSE => PointCloudExtractor.ExtractSphereRMSE(
                    InputPointCloud, FixedRadius),
                ExtractMethodType.RANSAC => PointCloudExtractor.ExtractSphereRANSAC(
                   InputPointCloud, MaxError, MaxIter, MaxDistance, FixedRadius),
                _ => throw new VisionException(-1, "Invalid Sphere ExtractMethodType"),
            };

            return new ToolRunStatus() { Message = "", Result = RunResult.Ok };
        }
    }
}
