/*
 * Measures packages from a color and depth image pair by wrapping a native PackageMeasure object.
 * Tunable settings live as serializable properties: the constructor seeds them from the native
 * defaults, and PassParameterToNative copies them back before every computation and after
 * deserialization. A run checks the background result and images, pushes the settings, calls the
 * native compute and turns its return code into a status. The synchronous and asynchronous runs
 * share Compute, and the asynchronous one moves it onto the thread pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Tool.Common;
using System.Diagnostics;
using BraviLio.App;
using System.Runtime.Serialization;

using BraviLio;

namespace BraviLio.Tool
{
    [Serializable]
    public class PackageMeasureTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// Not serialized; recreated in OnDeserialization, and it holds only what
        /// PassParameterToNative last gave it.
        /// </summary>
        [NonSerialized]
        private PackageMeasure _PackageMeasure;

        [PinType(PinType.None)]
        public Vec2f MoveFix { get; set; } = new Vec2f(0, 0);
        [PinType(PinType.None)]
        public bool IsMoveFix { get; set; }
        [PinType(PinType.None)]
        public Vec2f SpeedFix { get; set; } = new Vec2f(0, 0);
        [PinType(PinType.None)]
        public bool IsSpeedFix { get; set; }

        [PinType(PinType.None)]
        public bool MeasureOnlySafeRect { get; set; }

        [PinType(PinType.None)]
        public bool ThinMust { get; set; }

        [PinType(PinType.None)]
        public bool ThinAuto { get; set; }
        [PinType(PinType.None)]
        public bool RGBDReigster { get; set; }
        [PinType(PinType.None)]
        public bool TriggerMode { get; set; }
        [PinType(PinType.None)]
        public int PlaneHeight { get; set; }

        [PinType(PinType.None)]
        public bool MeasureTotal { get; set; } = true;
        [PinType(PinType.None)]
        public bool Depth { get; set; } = true;
        [PinType(PinType.None)]
        public bool Color { get; set; } = true;

        [PinType(PinType.None)]
        public int LeastHeight { get; set; } = 20;

        [PinType(PinType.None)]
        public bool NeverBox { get; set; }
        [PinType(PinType.None)]
        public bool AlwaysBox { get; set; }
        [PinType(PinType.None)]
        public bool MultiObj { get; set; }
        [PinType(PinType.None)]
        public bool OptimizeBox { get; set; } = true;
        [PinType(PinType.None)]
        public IsBoxType IsBox { get; set; } = IsBoxType.OptimizeBox;
        [PinType(PinType.None)]
        public float MaxFrontPlaneSd { get; set; } = 15;
        [PinType(PinType.None)]
        public float EdgeCuttingCoef { get; set; } = 0.8F;
        [PinType(PinType.None)]
        public float MaxShrinkedCoef { get; set; } = 0.8F;
        [PinType(PinType.None)]
        public Vec2i BoxCuttingThresh { get; set; } = new Vec2i(10, 10);
        [PinType(PinType.None)]
        public int ThinThred { get; set; } = 20;
        [PinType(PinType.None)]
        public byte BgColorDiff { get; set; } = 50;
        [PinType(PinType.None)]
        public Vec3f BoxFix { get; set; } = new Vec3f(0, 0, 0);
        [PinType(PinType.None)]
        public Vec3f IrregFix { get; set; } = new Vec3f(0, 0, 0);
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputColorImage { get; set; }
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputDepthImage { get; set; }
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputIRLeftImage { get; set; }
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputIRRightImage { get; set; }
        /// <summary>
        /// Not read from the native object in the constructor, so this default replaces the native
        /// ROI on the first PassParameterToNative.
        /// </summary>
        [PinType(PinType.Input)]
        public Rect2i InputRoi { get; set; } = new Rect2i(60, 15, 550, 430);
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImageBG { get; set; }
        /// <summary>
        /// Not serialized: after deserialization it is null, PassParameterToNative leaves the
        /// native background unset, and Compute fails until a result arrives through the pin.
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public EvrinexBgResult BgResult { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public PackageMeasureResult Result { get; set; }          //计算结果

        /// <summary>
        /// Reads the native defaults into the properties so that a new tool shows and saves them,
        /// with conversions such as unsigned LeastHeight to int and native vectors to Vec types.
        /// </summary>
        public PackageMeasureTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputColorImage", nameof(InputColorImage)));
            InputPins.Add(new ToolPin("InputDepthImage", nameof(InputDepthImage)));
            InputPins.Add(new ToolPin("BgResult", nameof(BgResult)));
            OutputPins.Add(new ToolPin("Result", nameof(Result)));

            _PackageMeasure = new PackageMeasure();
            RGBDReigster = _PackageMeasure.RgbdRegister;
            LeastHeight = Convert.ToInt32(_PackageMeasure.LeastHeight);
            PlaneHeight = Convert.ToInt32(_PackageMeasure.BasePlaneOffset);
            MeasureOnlySafeRect = _PackageMeasure.OnlySafeAreaOnDepth;
            MeasureTotal = _PackageMeasure.MeasureTotal;
            AlwaysBox = _PackageMeasure.AlwaysBox;
            NeverBox = _PackageMeasure.NeverBox;
            OptimizeBox = _PackageMeasure.OptimizeBox;
            BoxFix = _PackageMeasure.BoxFix.ToVec3f();
            IrregFix = _PackageMeasure.IrregFix.ToVec3f();
            MaxFrontPlaneSd = _PackageMeasure.MaxFrontPlaneSd;
            EdgeCuttingCoef = _PackageMeasure.EdgeCuttingCoef;
            MaxShrinkedCoef = _PackageMeasure.MaxShrinkedCoef;
            BoxCuttingThresh = _PackageMeasure.BoxCuttingThresh.ToVec2i();
            ThinThred = _PackageMeasure.ThinThred;
            BgColorDiff = _PackageMeasure.BgColorDiff;
            IsMoveFix = _PackageMeasure.UseMoveFix;
            MoveFix = _PackageMeasure.MoveFix.ToVec2f();
            IsSpeedFix = _PackageMeasure.UseSpeedFix;
            SpeedFix = _PackageMeasure.SpeedFix.ToVec2f();
            MultiObj = _PackageMeasure.MultiObj;
            // Only a non-null native background is copied, so BgResult stays null when the native
            // object starts without one.
            if (_PackageMeasure.Bg != null)
            {
                BgResult = _PackageMeasure.Bg;
            }
        }

        /// <summary>
        /// Checks preconditions in order (background, both images, depth type, camera parameters),
        /// pushes settings, times the native call and reads its return code. Only the first two
        /// failures are logged; all failures set the message through the out parameter.
        /// </summary>
        private RunResult Compute(out string message)
        {
            if (BgResult == null)
            {
                message = "Failure:BgResult is null";
                Log.LogShow(message, LogLevel.Info, false);
                return RunResult.RunFailure;
            }
            if (InputDepthImage == null || InputColorImage == null)
            {
                message = "Failure:InPutImageDepth is null or InPutImageRGB is null";
                Log.LogShow(message, LogLevel.Info, false);
                return RunResult.RunFailure;
            }
            else
            {
                if (!Util.IsDepthImage(InputDepthImage.Imagetype()))
                {
                    message = "输入图像不是深度图";
                    return RunResult.RunFailure;
                }
                if (!InputDepthImage.HasCameraInfo())
                {
                    message = "输入图像中不包含相机参数信息";
                    return RunResult.RunFailure;
                }
            }
            // Settings are pushed on every run so property changes made since the last run reach
            // the native object.
            PassParameterToNative();
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            BraviLio.Core.Log.LogShow("In _PackageMeasureCompute", LogLevel.Info, false);
            int mcRes;
            // Result is assigned before the return code is checked, so it holds whatever the
            // native call returned even when the run is reported as failed.
            Result = _PackageMeasure.compute(InputDepthImage, InputColorImage, out mcRes);
            stopwatch.Stop();
            BraviLio.Core.Log.LogShow("_PackageMeasure.compute::" + stopwatch.ElapsedMilliseconds.ToString(), LogLevel.Info, true);
            // Any non-zero native return code is a failure, and the code is put in the message.
            if (mcRes != 0)
            {
                message = "Failure:PackageMeasure compute returned " + mcRes;
                Log.LogShow(message, LogLevel.Info, false);
                return RunResult.RunFailure;
            }
            message = "OK";
            return RunResult.Success;
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus toolRunStatus = new ToolRunStatus();
            RunResult runResult;
            string message;

            runResult = Compute(out message);
            toolRunStatus.Message = message;
            toolRunStatus.Result = runResult;

            Log.LogShow($"PackageMeasureTool::InternalRunAsync::runResult{runResult}", LogLevel.Info, false);
            return toolRunStatus;
        }

        protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            string message = string.Empty;
            ToolRunStatus toolRunStatus = new ToolRunStatus();

            RunResult runResult = RunResult.Success;
            // The out parameter is written on the pool thread inside the lambda and read only
            // after the await completes.
            runResult = await Task.Run(() => Compute(out message));
            toolRunStatus.Message = message;
            toolRunStatus.Result = runResult;
            Log.LogShow($"PackageMeasureTool::InternalRunAsync::runResult{runResult}", LogLevel.Info, false);
            return toolRunStatus;
        }

        /// <summary>
        /// Copies every mirrored setting into the native object, wrapping vectors in their native
        /// types; BgResult is passed only when it is non-null, so a null leaves the previous native
        /// background.
        /// </summary>
        private void PassParameterToNative()
        {
            _PackageMeasure.RgbdRegister = RGBDReigster;
            _PackageMeasure.Roi = InputRoi;
            // An unchecked cast: a negative LeastHeight such as -1 becomes 4294967295.
            _PackageMeasure.LeastHeight = (uint)LeastHeight;
            _PackageMeasure.BasePlaneOffset = PlaneHeight;
            _PackageMeasure.OnlySafeAreaOnDepth = MeasureOnlySafeRect;
            _PackageMeasure.MeasureTotal = MeasureTotal;
            _PackageMeasure.AlwaysBox = AlwaysBox;
            _PackageMeasure.NeverBox = NeverBox;
            _PackageMeasure.OptimizeBox = OptimizeBox;
            _PackageMeasure.BoxFix = new VisionVec3f(BoxFix);
            _PackageMeasure.IrregFix = new VisionVec3f(IrregFix);
            _PackageMeasure.MaxFrontPlaneSd = MaxFrontPlaneSd;
            _PackageMeasure.EdgeCuttingCoef = EdgeCuttingCoef;
            _PackageMeasure.MaxShrinkedCoef = MaxShrinkedCoef;
            _PackageMeasure.BoxCuttingThresh = new VisionVec2i(BoxCuttingThresh);
            _PackageMeasure.ThinThred = ThinThred;
            _PackageMeasure.BgColorDiff = BgColorDiff;
            _PackageMeasure.UseMoveFix = IsMoveFix;
            _PackageMeasure.MoveFix = new VisionVec2f(MoveFix.X, MoveFix.Y);
            _PackageMeasure.UseSpeedFix = IsSpeedFix;
            _PackageMeasure.SpeedFix = new VisionVec2f(SpeedFix.X, SpeedFix.Y);
            _PackageMeasure.MultiObj = MultiObj;
            if (BgResult != null)
            {
                _PackageMeasure.Bg = BgResult;
            }
        }

        /// <summary>
        /// Runs after the serialized properties are restored: it creates a fresh native object and
        /// pushes the saved settings into it instead of keeping its defaults.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            _PackageMeasure = new PackageMeasure();
            PassParameterToNative();
        }
    }
}
