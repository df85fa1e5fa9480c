/*
 * Checks that the incoming image is a non-empty depth image carrying camera parameters, then
 * passes it with the ROI settings to a new App.DepthImagePlaneEstimator. The estimator's result is
 * stored in Result, and its plane is copied to Plane. Validation failures and VisionException are
 * reported through the returned ToolRunStatus rather than thrown.
 */
using System;
using System.Reflection.PortableExecutable;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class DepthImagePlaneEstimatorTool : ToolBase
    {
        [PinType(PinType.In)]
        public App.DepthImagePlaneEstimator.EnSelectRoiMask RoiMode { get; set; }

        [PinType(PinType.In)]
        public RRect RoiRRect { get; set; }

        /// <summary>
        /// The image is not serialized, so after reload it is null until supplied again, which
        /// InternalRun reports as kParamError.
        /// </summary>
        [PinType(PinType.In)]
        [field: NonSerialized]
        public VisionImage InputDepthImage { get; set; }

        [PinType(PinType.Out)]
        public Plane3d Plane { get; set; }

        [PinType(PinType.Out)]
        public DepthImagePlaneEstimatorResult Result { get; set; }

        public DepthImagePlaneEstimatorTool()
        {
            InputPins.Add(new ToolPin("InputDepthImage", "InputDepthImage"));
            OutputPins.Add(new ToolPin("Plane", "Plane"));
            OutputPins.Add(new ToolPin("Result", "Result"));

            // RoiRRect is passed to the estimator whatever RoiMode is, so these defaults are sent
            // even in kAll mode.
            RoiRRect = new RRect(0, new Point2d(50, 50), new Size2d(100, 50));
            RoiMode = App.DepthImagePlaneEstimator.EnSelectRoiMask.kAll;
            Result = new DepthImagePlaneEstimatorResult();
        }
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus st = new ToolRunStatus();
            // The checks run in order and the first failure returns: null or empty gives
            // kParamError, while a non-depth image or missing camera info gives kImageFormatError.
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
            try
            {
                // A fresh estimator is built on each run, so no estimator state carries over
                // between runs.
                var app = new App.DepthImagePlaneEstimator();
                app.RoiMask = RoiMode;
                app.RoiRRect = RoiRRect;
                Result = app.Compute(InputDepthImage);
                // Plane is taken from Result only after Compute returns, so if Compute throws,
                // both keep the previous run's values.
                Plane = Result.Plane;
            }
            catch (Core.VisionException ex)
            {
                // Only VisionException is caught; its message and status code are reported as
                // kImageFormatError, and other exceptions leave the method.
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
