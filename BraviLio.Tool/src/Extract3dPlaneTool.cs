/*
 * Fits a plane to a point cloud by one of three methods: RMSE and RANSAC fits that take
 * FixedNormal, or a Best fit that takes only MaxIter. Each extractor returns the plane, which is
 * stored in Plane, and writes a standard deviation by ref straight into the field behind
 * StandardDeviation. A missing cloud yields Ng. Otherwise the status is Ok once the extractor
 * returns.
 */
using System;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]
    public class Extract3dPlaneTool : Tool3D
    {
        /// <summary>
        /// RMSE is the zero value, and ExtractMethod has no initializer, so a new tool starts with
        /// RMSE.
        /// </summary>
        public enum ExtractMethodType
        {
            RMSE = 0,
            RANSAC,
            Best
        }

        [PinType(PinType.Input)]
        public ExtractMethodType ExtractMethod { set; get; }
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public PointCloud InputPointCloud { get; set; }
        /// <summary>
        /// A backing field is needed because a property cannot be passed as a ref argument to the
        /// extractors.
        /// </summary>
        double _standardDeviation = 0;
        [PinType(PinType.Output)]
        public double StandardDeviation { get { return _standardDeviation; } set { _standardDeviation = value; } }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Plane3d Plane { set; get; } = new Plane3d();

        //used for extBest and extPlaneRMSE,extPlanRANSAC
        [PinType(PinType.Input)]
        public Vec3f FixedNormal { set; get; } = new Vec3f(0, 0, 1);
        [PinType(PinType.Input)]
        public long MaxIter { set; get; } = 100;
        //used for extPlanRANSAC
        [PinType(PinType.Input)]
        public double MaxError { set; get; } = 1;
        [PinType(PinType.Input)]
        public double MaxDistance { set; get; } = 5;

        /// <summary>
        /// Both sides use the same shared constant, so the preview is square.
        /// </summary>
        public Size2d PreviewSize { set; get; } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, ToolsDefine.DefaultPlanePreviewSize);
        public Extract3dPlaneTool() : base(null)
        {
            this.InputPins.Add(new ToolPin("InputPointCloud", nameof(InputPointCloud)));
            this.OutputPins.Add(new ToolPin("Plane", nameof(Plane)));
        }

        protected override ToolRunStatus InternalRun()
        {
            if (this.InputPointCloud == null)
                return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Ng };

            // MaxIter is used by both the RANSAC and the Best fits. An unlisted method value
            // throws VisionException out of this method.
            Plane = ExtractMethod switch
            {
                ExtractMethodType.RMSE => PointCloudExtractor.ExtractPlaneRMSE(
                    InputPointCloud, FixedNormal, ref _standardDeviation),
                ExtractMethodType.RANSAC => PointCloudExtractor.ExtractPlaneRANSAC(
                     InputPointCloud, FixedNormal, MaxError, MaxIter, MaxDistance, ref _standardDeviation),
                ExtractMethodType.Best => PointCloudExtractor.ExtractBestPlane(InputPointCloud, MaxIter, ref _standardDeviation),
                _ => throw new VisionException(-1, "Invalid Plane ExtractMethodType"),
            };

            return new ToolRunStatus() { Message = "", Result = RunResult.Ok };
        }
    }
}
