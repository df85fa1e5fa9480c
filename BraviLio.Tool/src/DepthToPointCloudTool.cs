/*
 * Turns a depth image with camera parameters into a point cloud through
 * CoordinateMapper.DepthToPointCloud, optionally limited to the Roi rectangle when RegionEnable is
 * set. The output is cleared at the start of every run, so any rejected input leaves
 * OutputPointCloud null. Both the image and the cloud are non-serialized and exist only at run
 * time.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    using Common;
    
    [Serializable]
    public class DepthToPointCloudTool : Tool3D
    {
        /// <summary>
        /// 深度图
        /// </summary>
        [PinType(PinType.In)]
        [field: NonSerialized]
        public VisionImage InputDepthImage { get; set; }

        /// <summary>
        /// 生成的点云
        /// </summary>
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public BraviLio.Core.PointCloud OutputPointCloud { get; set; }

        /// <summary>
        /// 使用感兴趣区域
        /// </summary>
        public bool RegionEnable { get; set; }

        /// <summary>
        /// 感兴趣区域
        /// </summary>
        [PinType(PinType.In)]
        public Rect2i Roi { get; set; } = new Rect2i(50, 50, 100, 50);

        public DepthToPointCloudTool() : base()
        {
            InputPins.Add(new ToolPin("InputDepthImage", "InputDepthImage"));
            // Roi is registered as an input pin, but RegionEnable has no pin and must be set on
            // the tool directly.
            InputPins.Add(new ToolPin("Roi", "Roi"));
            OutputPins.Add(new ToolPin("OutputPointCloud", "OutputPointCloud"));

            // While this is false, Roi, including its default (50,50,100,50), has no effect on the
            // result.
            RegionEnable = false;
        }

        protected override ToolRunStatus InternalRun()
        {
            // Clearing first means no early return can leave a cloud from an earlier run on the
            // output.
            OutputPointCloud = null;
            // Only null is rejected here, so an empty but non-null image moves on to the
            // depth-type check.
            if (InputDepthImage == null)
            {
                return new ToolRunStatus()
                {
                    Message = "Input depth image is null",
                    Result = RunResult.kImageFormatError
                };
            }

            if (!InputDepthImage.Imagetype().IsDepthImage())
            {
                return new ToolRunStatus()
                {
                    Message = "输入图像不是深度图",
                    Result = RunResult.kImageFormatError
                };
            }

            if (!InputDepthImage.HasCameraInfo())
            {
                return new ToolRunStatus()
                {
                    Message = "输入图像中不包含相机参数信息",
                    Result = RunResult.kImageFormatError
                };
            }
            
            // When the region is disabled, an all-zero rectangle is passed instead of Roi.
            Rect2i roi = new Rect2i(0, 0, 0, 0);
            if (RegionEnable)
            {
                roi = Roi;
            }

            // No exception handling surrounds this call, so a throw escapes InternalRun with
            // OutputPointCloud still null.
            OutputPointCloud = CoordinateMapper.DepthToPointCloud(InputDepthImage, roi);

            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.kSucceed
            };
        }
    }
}
