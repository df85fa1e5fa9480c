/*
 * Converts a perspective depth image into an orthographic depth image. It checks that the input is
 * a depth image with camera parameters, then passes the scale, center and output size from its
 * input pins to CoordinateMapper.PerspectiveToOrthographic.
 */
using System;
using BraviLio.Core;
using BraviLio.App;
using BraviLio.Internal;



namespace BraviLio.Tool
{
    [Serializable]
    public class OrthographicProjectionTool : ToolBase
    {
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputDepthImage { get; set; }
        [PinType(PinType.Input)]
        public int OutputImageWidth { get; set; }
        [PinType(PinType.Input)]
        public int OutputImageHeight { get; set; }
        [PinType(PinType.Input)]
        public double ScaleX { get; set; } = 10;
        [PinType(PinType.Input)]
        public double ScaleY { get; set; } = 10;
        [PinType(PinType.Input)]
        public double CenterX { get; set; } = 100;
        [PinType(PinType.Input)]
        public double CenterY { get; set; } = 100;
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public VisionImage OutputDepthImage { get; private set; }


        public OrthographicProjectionTool() : base(null)
        {
            InputPins.Add(new ToolPin("InputDepthImage", nameof(InputDepthImage)));
            OutputPins.Add(new ToolPin("OutputDepthImage", nameof(OutputDepthImage)));
        }

        /// <summary>
        /// Fails without producing output when the input is null, not a depth image, or missing
        /// camera parameters; the projection needs those parameters.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {

            if (InputDepthImage == null)
            {
                return new ToolRunStatus() { Message = "Input depth image is null", Result = RunResult.RunFailure };
            }
            else
            {
                if (!Util.IsDepthImage(InputDepthImage.Imagetype()))
                {
                    return new ToolRunStatus() { Message = "输入图像不是深度图", Result = RunResult.RunFailure };
                }
                if (!InputDepthImage.HasCameraInfo())
                {
                    return new ToolRunStatus() { Message = "输入图像中不包含相机参数信息", Result = RunResult.RunFailure };
                }
            }

            // ScaleX/ScaleY form the scale, CenterX/CenterY the center, and
            // OutputImageWidth/OutputImageHeight the output size, with defaults 10, 10, 100, 100
            // and 0 by 0 unless set.
            OutputDepthImage = CoordinateMapper.PerspectiveToOrthographic(InputDepthImage,
                new Size2d(ScaleX, ScaleY),
                new Point2d(CenterX, CenterY),
                new Size2i(OutputImageWidth, OutputImageHeight));
            return new ToolRunStatus() { Message = "", Result = RunResult.Success };
        }


    }
}
