/*
 * Tool that measures heights in a depth image against a base plane by delegating to
 * App.DepthImageHeightCalculator. Its settings are public properties marked as input pins. The
 * constructor adds InputDepthImage and BasePlane to InputPins and Result to OutputPins, and sets
 * defaults. InternalRun checks the image, copies the settings onto a new calculator and stores
 * what Compute returns as Result. The image and the result are excluded from serialization.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Cryptography;
using BraviLio.Core;
using System.Xml.Serialization;
using BraviLio.Tool.Common;
namespace BraviLio.Tool
{
    [Serializable]
    public class DepthImageHeightCalculatorTool : ToolBase
    {
        /// <summary>
        /// field: NonSerialized puts the attribute on the auto-property's backing field, so the
        /// image is not saved with the tool and is null after deserialization.
        /// </summary>
        [PinType(PinType.In)]
        [field: NonSerialized]
        public VisionImage InputDepthImage { get; set; }

        [PinType(PinType.In)]
        public App.DepthImageHeightCalculator.EnSelectRoiMode RoiMode { get; set; }

        [PinType(PinType.In)]
        public Rect2i RoiRect { get; set; }

        [PinType(PinType.In)]
        public RRect RoiRRect { get; set; }

        [PinType(PinType.In)]
        public Polygon2i RoiPolygon { get; set; }

        [PinType(PinType.In)]
        public Circle2d RoiCircle { get; set; }

        [PinType(PinType.In)]
        public Ellipse2d RoiEllipse { get; set; }

        [PinType(PinType.In)]
        public App.DepthImageHeightCalculator.EnRegionMode RegionMode { get; set; }

        [PinType(PinType.In)]
        public Plane3d BasePlane { get; set; }

        [PinType(PinType.In)]
        public double LowTailFrac { get; set; }

        [PinType(PinType.In)]
        public double HighTailFrac { get; set; }

        [PinType(PinType.In)]
        public double StdDevMult { get; set; }

        [PinType(PinType.In)]
        public bool HeightRangeFilterEnabled { get; set; }

        [PinType(PinType.In)]
        public double HeightRangeFilterLow { get; set; }

        [PinType(PinType.In)]
        public double HeightRangeFilterHigh { get; set; }

        [PinType(PinType.In)]
        public App.DepthImageHeightCalculator.EnHeightRangeFilterMode HeightRangeFilterMode { get; set; }

        [PinType(PinType.In)]
        public bool IncludeHistogramInResult { get; set; }

        /// <summary>
        /// Also not serialized, so Result is null after deserialization until the next run replaces
        /// it.
        /// </summary>
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public DepthImageHeightCalculatorResult Result { get; set; }

        public DepthImageHeightCalculatorTool()
        {
            InputPins.Add(new ToolPin("InputDepthImage", "InputDepthImage"));
            InputPins.Add(new ToolPin("BasePlane", "BasePlane"));
            OutputPins.Add(new ToolPin("Result", "Result"));

            LowTailFrac = 0.01;
            HighTailFrac = 0.01;
            StdDevMult = 0;

            HeightRangeFilterLow = 10.0f;
            HeightRangeFilterHigh = 100.0f;
            HeightRangeFilterMode = App.DepthImageHeightCalculator.EnHeightRangeFilterMode.kClip;
            HeightRangeFilterEnabled = false;

            // By default the whole image is used (kAll). A rotated rectangle is still prepared,
            // because RoiRRect is passed to the calculator on every run.
            RoiRRect = new RRect(0, new Point2d(50, 50), new Size2d(100, 50));
            BasePlane = new Plane3d(0.0, 0.0, 1.0, -1000);
            RegionMode = App.DepthImageHeightCalculator.EnRegionMode.kNegative;
            RoiMode = App.DepthImageHeightCalculator.EnSelectRoiMode.kAll;
            Result = new DepthImageHeightCalculatorResult();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus st = new ToolRunStatus();
            // A new empty result is set before any check, so each early return and the exception
            // path leave an empty Result instead of the previous run's.
            Result = new DepthImageHeightCalculatorResult();
            // Checks run in this order: a missing or empty image is a parameter error; an image
            // that is not a depth image, or that lacks camera info, is a format error.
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
            if(!InputDepthImage.HasCameraInfo())
            {
                st.Message = "输入图像中不包含相机参数信息";
                st.Result = RunResult.kImageFormatError;
                return st;
            }
            try
            {
                // A new calculator is made on each run, so settings reach it only through this
                // tool's properties.
                var app = new App.DepthImageHeightCalculator();
                app.LowTailFrac = LowTailFrac;
                app.HighTailFrac = HighTailFrac;
                app.StdDevMult = StdDevMult;
                app.RoiMode = RoiMode;
                // RoiRRect is always copied. The rect, polygon, circle and ellipse are copied only
                // when RoiMode selects them, so the other shapes keep the new calculator's own
                // values.
                app.RoiRRect = RoiRRect;
                if (RoiMode == App.DepthImageHeightCalculator.EnSelectRoiMode.ROI_RECT) app.RoiRect = RoiRect;
                if (RoiMode == App.DepthImageHeightCalculator.EnSelectRoiMode.ROI_POLYGON) app.RoiPolygon = RoiPolygon;
                if (RoiMode == App.DepthImageHeightCalculator.EnSelectRoiMode.ROI_CIRCLE) app.RoiCircle = RoiCircle;
                if (RoiMode == App.DepthImageHeightCalculator.EnSelectRoiMode.ROI_ELLIPSE) app.RoiEllipse = RoiEllipse;
                app.BasePlane = BasePlane;
                app.RegionMode = RegionMode;
                app.HeightRangeFilterEnabled = HeightRangeFilterEnabled;
                app.HeightRangeFilterLow = HeightRangeFilterLow;
                app.HeightRangeFilterHigh = HeightRangeFilterHigh;
                app.HeightRangeFilterMode = HeightRangeFilterMode;
                // outputimage receives the calculator's image output by ref, but it is local, so
                // only Result leaves this method.
                VisionImage outputimage = new VisionImage();
                Result = app.Compute(InputDepthImage, true, ref outputimage);
            }
            catch (VisionException ex)
            {
                // Only VisionException is turned into a status, carrying its message and code, and
                // Result stays the empty one set at the start; any other exception propagates out
                // of this method.
                st.Message = $"{ex.Msg} code: {ex.Status}";
                st.Result = RunResult.kImageFormatError;
                return st;
            }
            // Success carries an empty message.
            st.Message = "";
            st.Result = RunResult.kSucceed;
            return st;
        }
    }
}
