/*
 * Validates the input depth image (non-empty, depth type, camera info) and then configures a new
 * App.DepthImageVolumeCalculator with BasePlane, LeastHeight and an ROI before storing its Compute
 * result in Result. RoiMode uses DepthImageHeightCalculator's enum, and only kAll is singled out:
 * it sends an all-zero rectangle, while every other mode sends RoiRect. A VisionException becomes
 * a kImageFormatError status rather than an exception.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using BraviLio.Core;
using System.Xml.Serialization;
using System.Reflection.PortableExecutable;

namespace BraviLio.Tool
{
    [Serializable]
    public class DepthImageVolumeCalculatorTool : ToolBase
    {
        /// <summary>
        /// Unsigned, so negative values cannot be set; it defaults to 1 and is passed to the
        /// calculator unchanged.
        /// </summary>
        [PinType(PinType.In)]
        public uint LeastHeight { get; set; }

        [PinType(PinType.In)]
        public App.DepthImageHeightCalculator.EnSelectRoiMode RoiMode { get; set; }

        [PinType(PinType.In)]
        public Rect2i RoiRect { get; set; }

        [PinType(PinType.In)]
        [field: NonSerialized]
        public VisionImage InputDepthImage { get; set; }

        [PinType(PinType.In)]
        public Plane3d BasePlane { get; set; }

        [PinType(PinType.Out)]
        public DepthImageVolumeCalculatorResult Result { get; set; }

        public DepthImageVolumeCalculatorTool()
        {
            InputPins.Add(new ToolPin("InputDepthImage", "InputDepthImage"));
            InputPins.Add(new ToolPin("BasePlane", "BasePlane"));
            OutputPins.Add(new ToolPin("Result", "Result"));

            // These defaults let a newly created tool run before any inputs are set, and BasePlane
            // and RoiRect keep them until they are replaced.
            BasePlane = new Plane3d(0.0, 0.0, 1.0, -1000);
            RoiRect = new Rect2i(50, 50, 100, 100);
            RoiMode = App.DepthImageHeightCalculator.EnSelectRoiMode.kAll;
            LeastHeight = 1;
            Result = new DepthImageVolumeCalculatorResult();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus st = new ToolRunStatus();
            // The first failing check returns: null or empty gives kParamError, while a wrong type
            // or missing camera info gives kImageFormatError.
            if (InputDepthImage == null || InputDepthImage.Empty())
            {
                st.Message = "输入图像为空";
                st.Result = RunResult.kParamError;
                return st;
            }
            if (!InputDepthImage.Imagetype().IsDepthImage())
            {
                st.Message = "输入图像不是深度图";
                st.Result = RunResult.kImageFormatError;
                return st;
            }
            if (!InputDepthImage.HasCameraInfo())
            {
                st.Message = "输入图像中不包含相机参数信息";
                st.Result = RunResult.kImageFormatError;
                return st;
            }
            // A new calculator is created on each run, outside the try block, so only the
            // configuration and Compute calls are guarded.
            var app = new App.DepthImageVolumeCalculator();
            try
            {
                app.BasePlane = BasePlane;
                app.LeastHeight = LeastHeight;
                // For example, with kAll and RoiRect (50,50,100,100), the calculator gets
                // (0,0,0,0); the stored RoiRect is ignored but kept for when another mode is
                // chosen.
                if (RoiMode.Equals(App.DepthImageHeightCalculator.EnSelectRoiMode.kAll))
                {
                    app.RoiRect = new Rect2i(0, 0, 0, 0);
                }
                else
                {
                    app.RoiRect = RoiRect;
                }
                // Result is replaced only when Compute returns; after a caught VisionException it
                // still holds the previous run's result.
                Result = app.Compute(InputDepthImage);
            }
            catch (Core.VisionException ex)
            {
                st.Message = $"{ex.Msg} code: {ex.Status}";
                st.Result = RunResult.kImageFormatError;
                return st;
            }
            st.Message = "";
            st.Result = RunResult.kSucceed;
            return st;
        }
    }
}
