/*
 * Fits a cylinder to a point cloud using one of two methods: an RMSE fit that takes only
 * FixedRadius, or a RANSAC fit that also takes MaxError, MaxIter and MaxDistance. InternalRun
 * returns Ng when no cloud is wired in. Otherwise it dispatches on ExtractMethod to
 * PointCloudExtractor and stores the result in Cylinder. A VisionException from the extractor, or
 * from an unknown method value, becomes an Ng status that carries the exception's message and
 * code.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{

    [Serializable]
    public class Extract3dCylinderTool : Tool3D
    {
        public enum ExtractMethodType
        {
            RMSE = 0,
            RANSAC
        }

        /// <summary>
        /// The initializer makes RANSAC the default; without it the property would take RMSE, the
        /// zero enum value.
        /// </summary>
        [PinType(PinType.Input)]
        public ExtractMethodType ExtractMethod { set; get; } = ExtractMethodType.RANSAC;

        [PinType(PinType.Input)]
        [field: NonSerialized]
        public PointCloud InputPointCloud { get; set; }

        [PinType(PinType.Input)]
        public double FixedRadius { set; get; }

        /// <summary>
        /// Starts as a zero-sized cylinder so the output exists before the first run; it is
        /// serialized with the tool.
        /// </summary>
        [PinType(PinType.Output)]
        public Cylinder3d Cylinder { set; get; } = new Cylinder3d(new Pose3d(), 0, 0);

        [PinType(PinType.Input)]
        public double MaxError { set; get; } = 1;
        [PinType(PinType.Input)]
        public long MaxIter { set; get; } = 20;
        [PinType(PinType.Input)]
        public double MaxDistance { set; get; } = 5;
        public Extract3dCylinderTool() : base(null)
        {
            // The constructor adds only the cloud and the cylinder to the pin lists.
            this.InputPins.Add(new ToolPin("InputPointCloud", nameof(InputPointCloud)));
            this.OutputPins.Add(new ToolPin("Cylinder", nameof(Cylinder)));
        }

        protected override ToolRunStatus InternalRun()
        {
            if (this.InputPointCloud == null)
                return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Ng };

            try
            {
                Cylinder = ExtractMethod switch
                {
                    ExtractMethodType.RMSE => PointCloudExtractor.ExtractCylinderRMSE(
                        InputPointCloud, FixedRadius),
                    ExtractMethodType.RANSAC => PointCloudExtractor.ExtractCylinderRANSAC(
                       InputPointCloud, MaxError, MaxIter, MaxDistance, FixedRadius),
                    _ => throw new VisionException(-1, "Invalid Cylinder ExtractMethodType"),
                };

            }
            catch (VisionException ex)
            {
                // When extraction throws, Cylinder keeps its previous value.
                return new ToolRunStatus() { Message = $"{ex.Msg} code: {ex.Status}", Result = RunResult.Ng };
            }

            return new ToolRunStatus() { Message = "", Result = RunResult.Ok };
        }
    }
}
