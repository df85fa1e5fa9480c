/*
 * Runs a caliper edge search on the input image and exposes the edges it finds on the Results pin.
 * Parameters are plain serialized properties. Each InternalRun copies them into a fresh Caliper,
 * choosing either the stored projection region or one that covers the whole image, and keeps only
 * the edge list from Compute's result.
 */
using BraviLio.Core;
using BraviLio.App;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace BraviLio.Tool {

    /// <summary>
    /// 卡尺工具
    /// </summary>
    [Serializable]
    public class CaliperTool : ToolBase, IDeserializationCallback {
        private int filterSize;

        private double contrastThreshold;

        private double scoreThreshold;

        private CaliperToolProjectionRegion region;

        private CaliperToolEdgePattern expectedEdgeModel;

        /// <summary>
        /// 使用 Region 参数，不依赖输入图像和guess
        /// </summary>
        public bool IsUseRegion { get; set; } = true;

        /// <summary>
        /// 卡尺预估宽度
        /// </summary>
        public int EdgePairWidth { get; set; }
        
        /// <summary>
        /// 平滑窗口大小
        /// </summary>
        [PinType(PinType.Input)]
        public int FilterSize {
            get { return filterSize; }
            set { filterSize = value; }
        }

        /// <summary>
        /// 对比阈值 
        /// 梯度值阈值
        /// </summary>
        [PinType(PinType.Input)]
        public double ContrastThreshold {
            get { return contrastThreshold; }
            set { contrastThreshold = value; }
        }

        /// <summary>
        /// 阈值
        /// </summary>
        [PinType(PinType.Input)]
        public double ScoreThreshold {
            get { return scoreThreshold; }
            set { scoreThreshold = value; }
        }

        /// <summary>
        /// 工作区域
        /// </summary>
        [PinType(PinType.Input)]
        public CaliperToolProjectionRegion Region {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// 边缘阈值
        /// </summary>
        [PinType(PinType.Input)]
        public CaliperToolEdgePattern ExpectedEdgeModel {
            get { return expectedEdgeModel; }
            set { expectedEdgeModel = value; }
        }

        /// <summary>
        /// 输入图像
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 识别结果
        /// </summary>
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public List<CaliperToolEdgeResult> Results { get; set; }

        /// <summary>
        /// The default region is built from an RRect at (50, 50) with size 100 by 50. Contrast
        /// threshold is 15, filter size is 1, and the score threshold is whatever a newly built
        /// Caliper starts with.
        /// </summary>
        public CaliperTool() : base() {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("Results", "Results"));

            Results = new List<CaliperToolEdgeResult>();

            region = new CaliperToolProjectionRegion(0, new RRect(0, new Point2d(50, 50), new Size2d(100, 50)));
            expectedEdgeModel = new CaliperToolEdgePattern();

            contrastThreshold = 15;
            filterSize = 1;

            ScoreThreshold = new Caliper().ScoreThreshold;
        }

        protected override ToolRunStatus InternalRun() {
            ToolRunStatus status = new ToolRunStatus();

            if (InputImage == null || InputImage.Empty()) {
                status.Message = "输入图像为空";
                status.Result = RunResult.RTSOFTWARNNING;
                return status;
            }
            // Checks the stored Region even when IsUseRegion is false and the whole-image region
            // will be used. A width or height of zero or less gives a soft warning.
            if (Region.Region.Size.Width <= 0 || Region.Region.Size.Height <= 0) {
                status.Message = "矩形区域非法";
                status.Result = RunResult.RTSOFTWARNNING;
                return status;
            }

            // Cleared before computing; Results is then replaced by the new list rather than
            // refilled.
            Results.Clear();

            // A new Caliper is built on each run, so no state carries over between runs.
            Caliper caliper = new Caliper();
            caliper.FilterSize = FilterSize;
            caliper.ContrastThreshold = ContrastThreshold;
            caliper.ScoreThreshold = ScoreThreshold;
            if (IsUseRegion) {
                caliper.Region = Region;
            } else {
                // The whole-image region is centred using integer division; for example, a 641 by
                // 480 image gives centre (320, 240) and size 641 by 480.
                caliper.Region = new CaliperToolProjectionRegion(0, new RRect(0, new Point2d(InputImage.Width / 2, InputImage.Height / 2),
                                                                          new Size2d(InputImage.Width, InputImage.Height)));
            }
            caliper.ExpectedEdgeModel = ExpectedEdgeModel;

            (List<CaliperToolEdgeResult> vector,
              VisionImage filtered0Image,
              List<Single> integral,
              List<Single> smoothed) = caliper.Compute(InputImage);

            // Only the edge list is kept, and the filtered image and the integral and smoothed
            // profiles are discarded. No exception is caught here, so a failing Compute propagates
            // to the caller.
            Results = vector;

            status.Message = "";
            status.Result = RunResult.RTNOERROR;
            return status;
        }

        /// <summary>
        /// Results is not serialized, so it is recreated empty for the output pin and for the Clear
        /// call in InternalRun.
        /// </summary>
        public void OnDeserialization(object sender) {
            Results = new List<CaliperToolEdgeResult>();
        }

    }

}
