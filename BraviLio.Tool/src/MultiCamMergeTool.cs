/*
 * Merges depth images, and optionally color images, from several cameras into one output image
 * using multi-camera extrinsics held by a MultiCamMerge instance. Each run takes the extrinsics
 * from the input pin or loads them from a calibration file. It then checks that every listed
 * camera exists and is open, triggers each camera, and collects their non-empty outputs. At least
 * two images of each requested kind must be present before the merge runs. Merge settings are
 * mirrored into private fields so they survive serialization, and OnDeserialization pushes them
 * back into a fresh MultiCamMerge.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using BraviLio.Core;
using BraviLio.App;
using BraviLio.Internal;
using BraviLio.Camera;
using BraviLio.Serialization;



namespace BraviLio.Tool
{
    [Serializable]
    public class MultiCamMergeTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// Not serialized, so it is rebuilt in the constructor and again in OnDeserialization;
        /// every settings getter and setter goes through it, so it must exist before any property
        /// is touched.
        /// </summary>
        [NonSerialized]
        private MultiCamMerge _alg;

        /// <summary>
        /// Not serialized: after deserialization it is null until the input pin delivers extrinsics
        /// or LoadCalibFile reads them from CalibFileFullPath.
        /// </summary>
        [NonSerialized]
        public MultiCamExtrinsics _multiCameraExtrinsics;
        /// <summary>
        /// Records where the current extrinsics came from: null means they came through the pin (or
        /// nothing is loaded yet), otherwise it holds the calibration path they were read from.
        /// </summary>
        [NonSerialized]
        private string _extrinsicsFile;
        [PinType(PinType.Input)]
        public MultiCamExtrinsics MultiCameraExtrinsics
        {
            get => _multiCameraExtrinsics;
            // A null value is ignored, so an unconnected pin or a failed file load never clears
            // extrinsics already held; a non-null value goes to both the field and the merge
            // algorithm and marks the pin as the source.
            set
            {
                if (value != null)
                {
                    _multiCameraExtrinsics = _alg.Extrinsics = value;
                    _extrinsicsFile = null;
                }
            }
        }

        /// <summary>
        /// Serialized with the tool; each entry's CameraTool is checked and run by the run methods
        /// and has its camera closed in Dispose.
        /// </summary>
        public List<CameraChannelInfo> InputCameraList { get; set; }

        /// <summary>
        /// Each mirrored setting follows the same pattern: the getter reads the live value from
        /// _alg, and the setter writes both _alg and a serializable field that OnDeserialization
        /// later copies back.
        /// </summary>
        private string _newCamId;
        [PinType(PinType.Input)]
        public string NewCamId
        {
            get => _alg.NewCamId;
            set => _newCamId = _alg.NewCamId = value;
        }
        private Size2d _pixelLength;
        [PinType(PinType.Input)]
        public Size2d PixelLength
        {
            get => _alg.PixelLength;
            set => _pixelLength = _alg.PixelLength = value;
        }

        private Size2d _imageSize;
        [PinType(PinType.Input)]
        public Size2d ImageSize
        {
            get => _alg.ImageSize;
            set => _imageSize = _alg.ImageSize = value;
        }


        private double _rotationDegree;
        [PinType(PinType.Input)]
        public double RotationDegree
        {
            get => _alg.RotationDegree;
            set => _rotationDegree = _alg.RotationDegree = value;
        }


        public Size2d _translation;
        [PinType(PinType.Input)]
        public Size2d Translation
        {
            get => _alg.Translation;
            set => _translation = _alg.Translation = value;
        }

        private int _blurKernelSize;
        [PinType(PinType.Input)]
        public int BlurKernelSize
        {
            get => _alg.BlurKernelSize;
            set => _blurKernelSize = _alg.BlurKernelSize = value;
        }

        /// <summary>
        /// When true, color outputs are also collected, at least two are required, and the flag is
        /// passed to the merge so it produces OutputColorImage.
        /// </summary>
        [PinType(PinType.Input)]
        public bool IncludeColor { get; set; }

        /// <summary>
        /// Used only while no extrinsics arrive through the pin; see LoadCalibFile.
        /// </summary>
        public string CalibFileFullPath { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public VisionImage OutputDepthImage { get; set; }
        [field: NonSerialized]
        public VisionImage OutputColorImage { get; set; }

        /// <summary>
        /// Reused across runs and cleared before each collection; rebuilt in OnDeserialization
        /// because the backing fields are not serialized.
        /// </summary>
        [field: NonSerialized]
        public List<VisionImage> InputDepthImages { get; set; } = new List<VisionImage>();
        [field: NonSerialized]
        public List<VisionImage> InputColorImages { get; set; } = new List<VisionImage>();

        /// <summary>
        /// Copies the algorithm's default settings into the mirror fields so that a tool saved
        /// before any setter is called still stores them, then registers the pins.
        /// </summary>
        public MultiCamMergeTool() : base(null)
        {
            _alg = new MultiCamMerge();
            _newCamId = _alg.NewCamId;
            _pixelLength = _alg.PixelLength;
            _imageSize = _alg.ImageSize;
            _rotationDegree = _alg.RotationDegree;
            _translation = _alg.Translation;
            _blurKernelSize = _alg.BlurKernelSize;
            InputCameraList = new List<CameraChannelInfo>();
            InputPins.Add(new ToolPin("MultiCameraExtrinsics", nameof(MultiCameraExtrinsics)));
            InputPins.Add(new ToolPin("InputCameraList", nameof(InputCameraList)));
            OutputPins.Add(new ToolPin("OutputDepthImage", nameof(OutputDepthImage)));
        }

        private void Clear()
        {
        }

        /// <summary>
        /// 未连接标定参数时，取 CalibFileFullPath（多相机标定工具保存的文件）中的外参；该路径改变后重新读取
        /// </summary>
        private void LoadCalibFile()
        {
            // Skips loading when no path is set, when extrinsics came from the pin, or when this
            // path is already loaded. Example: after loading "a.calib", changing the path to
            // "b.calib" leaves _extrinsicsFile at "a.calib", which differs, so the file is read
            // again.
            if (string.IsNullOrEmpty(CalibFileFullPath) || (MultiCameraExtrinsics != null && (_extrinsicsFile == null || _extrinsicsFile == CalibFileFullPath)))
                return;
            // The file must deserialize to a MultiCamCalibTool; any other object yields null,
            // which the setter ignores, keeping the previous extrinsics.
            MultiCameraExtrinsics = (BasaltSerializer.LoadObjectFromFile(CalibFileFullPath) as MultiCamCalibTool)?.MultiCameraExtrinsics;
            // Must follow the setter call, because the setter resets _extrinsicsFile to null.
            _extrinsicsFile = CalibFileFullPath;
        }


        /// <summary>
        /// Validates extrinsics and cameras, runs the cameras one after another, gathers their
        /// images, merges them, and maps each problem to a status. Missing inputs give RunFailure,
        /// while too few images or an empty result give RunInfoInvalid.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus toolRunStatus = new ToolRunStatus();
            LoadCalibFile();
            if (MultiCameraExtrinsics == null)
            {
                toolRunStatus.Message = "输入标定参数为空";
                toolRunStatus.Result = RunResult.RunFailure;
                return toolRunStatus;
            }
            if (InputCameraList == null)
            {
                toolRunStatus.Message = "相机列表未设置";
                toolRunStatus.Result = RunResult.RunFailure;
                return toolRunStatus;
            }
            // All cameras are validated before any is triggered, so one missing or closed camera
            // stops the run before anything is captured.
            for (int i = 0; i < InputCameraList.Count; i++)
            {
                if (InputCameraList[i].CameraTool == null)
                {
                    toolRunStatus.Message = $"{i + 1} 号相机为空";
                    toolRunStatus.Result = RunResult.RunFailure;
                    return toolRunStatus;
                }
                if (InputCameraList[i].CameraTool.CameraContext.CurrentState == EnCameraState.CLOSED)
                {
                    toolRunStatus.Message = $"{i + 1} 号相机未开启";
                    toolRunStatus.Result = RunResult.RunFailure;
                    return toolRunStatus;
                }
            }

            for (int i = 0; i < InputCameraList.Count; i++)
            {
                InputCameraList[i].CameraTool.Run();
            }

            // Clearing drops images from the previous run so only this run's captures reach the
            // merge.
            InputDepthImages.Clear();
            InputColorImages.Clear();
            for (int i = 0, t = InputCameraList.Count; i < t; i++)
            {
                CameraSourceTool tl = InputCameraList[i].CameraTool;
                // A single failed camera aborts the whole run, even if enough other images were
                // captured.
                if (tl.RunStatus.Result == RunResult.RunFailure)
                {
                    toolRunStatus.Message = tl.ConfigureInfo.CameraSource + "相机捕获失败";
                    toolRunStatus.Result = RunResult.RunFailure;
                    return toolRunStatus;
                }
                // Null or empty images are skipped without error, so list positions need not match
                // camera positions. Example: with three cameras where the second returns an empty
                // depth image, two images are collected and the merge still runs.
                if (tl.OutputImageDepth != null)
                {
                    if (tl.OutputImageDepth?.Empty() == false)
                    {
                        InputDepthImages.Add(tl.OutputImageDepth);
                    }
                }
                if (IncludeColor == true)
                {
                    if (tl.OutputImageColor != null)
                    {
                        if (tl.OutputImageColor?.Empty() == false)
                        {
                            InputColorImages.Add(tl.OutputImageColor);
                        }
                    }
                }
            }
            if (InputDepthImages == null)
            {
                toolRunStatus.Message = "输入深度图像为空";
                toolRunStatus.Result = RunResult.RunInfoInvalid;
                return toolRunStatus;
            }
            // Fewer than two depth images cannot be merged; this is reported as RunInfoInvalid,
            // not RunFailure.
            if (InputDepthImages.Count < 2)
            {
                toolRunStatus.Message = "输入深度图数量小于2";
                toolRunStatus.Result = RunResult.RunInfoInvalid;
                return toolRunStatus;
            }
            if (IncludeColor == true)
            {
                if (InputColorImages == null)
                {
                    toolRunStatus.Message = "输入彩色图像为空";
                    toolRunStatus.Result = RunResult.RunInfoInvalid;
                    return toolRunStatus;
                }
                if (InputColorImages.Count < 2)
                {
                    toolRunStatus.Message = "输入彩色图数量小于2";
                    toolRunStatus.Result = RunResult.RunInfoInvalid;
                    return toolRunStatus;
                }
            }

            // Only VisionException is turned into a RunFailure status; any other exception
            // propagates to the caller.
            try
            {
                (OutputDepthImage, OutputColorImage) = _alg.Compute(IncludeColor, InputDepthImages, InputColorImages);
            }
            catch (VisionException ve)
            {
                toolRunStatus.Message = $"{ve.Msg} code: {ve.Status}";
                toolRunStatus.Result = RunResult.RunFailure;
                return toolRunStatus;
            }
            // A null output compares as not empty here, so it falls through to Success; only a
            // non-null empty image is rejected.
            if (OutputDepthImage?.Empty() ?? false)
            {
                toolRunStatus.Message = "输出深度图尺寸等于0";
                toolRunStatus.Result = RunResult.RunInfoInvalid;
                return toolRunStatus;
            }  
            toolRunStatus.Message = "";
            toolRunStatus.Result = RunResult.Success;
            return toolRunStatus;
        }

        /// <summary>
        /// Follows the same steps as InternalRun, but triggers all cameras concurrently and moves
        /// the merge off the calling thread.
        /// </summary>
        protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            ToolRunStatus toolRunStatus = new ToolRunStatus();
            LoadCalibFile();
            if (MultiCameraExtrinsics == null)
            {
                toolRunStatus.Message = "输入标定参数为空";
                toolRunStatus.Result = RunResult.RunFailure;
                return toolRunStatus;
            }
            if (InputCameraList == null)
            {
                toolRunStatus.Message = "相机列表未设置";
                toolRunStatus.Result = RunResult.RunFailure;
                return toolRunStatus;
            }
            for (int i = 0; i < InputCameraList.Count; i++)
            {
                if (InputCameraList[i].CameraTool == null)
                {
                    toolRunStatus.Message = $"{i + 1} 号相机为空";
                    toolRunStatus.Result = RunResult.RunFailure;
                    return toolRunStatus;
                }
                if (InputCameraList[i].CameraTool.CameraContext.CurrentState == EnCameraState.CLOSED)
                {
                    toolRunStatus.Message = $"{i + 1} 号相机未开启";
                    toolRunStatus.Result = RunResult.RunFailure;
                    return toolRunStatus;
                }
            }
            List<Task> tasks = new List<Task>();


            // Every RunAsync is started before any is awaited so captures overlap, and WhenAll
            // finishes before any camera's RunStatus or output is read.
            for (int i = 0; i < InputCameraList.Count; i++)
            {
                CameraSourceTool tl = InputCameraList[i].CameraTool;
                tasks.Add(tl.RunAsync());
            }
            await Task.WhenAll(tasks);

            InputDepthImages.Clear();
            InputColorImages.Clear();

            for (int i = 0, t = InputCameraList.Count; i < t; i++)
            {
                CameraSourceTool tl = InputCameraList[i].CameraTool;
                if (tl.RunStatus.Result == RunResult.RunFailure)
                {
                    toolRunStatus.Message = tl.ConfigureInfo.CameraSource + "相机捕获失败";
                    toolRunStatus.Result = RunResult.RunFailure;
                    return toolRunStatus;
                }
                if (tl.OutputImageDepth != null)
                {
                    if (tl.OutputImageDepth?.Empty() == false)
                    {
                        InputDepthImages.Add(tl.OutputImageDepth);
                    }
                }
                if (IncludeColor == true)
                {
                    if (tl.OutputImageColor != null)
                    {
                        if (tl.OutputImageColor?.Empty() == false)
                        {
                            InputColorImages.Add(tl.OutputImageColor);
                        }
                    }
                }
            }
            if (InputDepthImages == null)
            {
                toolRunStatus.Message = "输入深度图像为空";
                toolRunStatus.Result = RunResult.RunInfoInvalid;
                return toolRunStatus;
            }
            if (InputDepthImages.Count < 2)
            {
                toolRunStatus.Message = "输入深度图数量小于2";
                toolRunStatus.Result = RunResult.RunInfoInvalid;
                return toolRunStatus;
            }
            if (IncludeColor == true)
            {
                if (InputColorImages == null)
                {
                    toolRunStatus.Message = "输入彩色图像为空";
                    toolRunStatus.Result = RunResult.RunInfoInvalid;
                    return toolRunStatus;
                }
                if (InputColorImages.Count < 2)
                {
                    toolRunStatus.Message = "输入彩色图数量小于2";
                    toolRunStatus.Result = RunResult.RunInfoInvalid;
                    return toolRunStatus;
                }
            }

            try
            {
                (OutputDepthImage, OutputColorImage) = await Task.Run(() =>
                {
                    return _alg.Compute(IncludeColor, InputDepthImages, InputColorImages);
                });

            }
            catch (VisionException ve)
            {
                toolRunStatus.Message = $"{ve.Msg} code: {ve.Status}";
                toolRunStatus.Result = RunResult.RunFailure;
                return toolRunStatus;
            }
            if (OutputDepthImage.Empty())
            {
                toolRunStatus.Message = "输出深度图尺寸等于0";
                toolRunStatus.Result = RunResult.RunInfoInvalid;
                return toolRunStatus;
            }

            toolRunStatus.Message = "";
            toolRunStatus.Result = RunResult.Success;
            return toolRunStatus;
        }

        /// <summary>
        /// Runs after the formatter restores the serialized fields: it recreates the non-serialized
        /// algorithm and lists, then copies the mirrored settings back into the new algorithm.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            _alg = new MultiCamMerge();
            InputDepthImages = new List<VisionImage>();
            InputColorImages = new List<VisionImage>();
            _alg.NewCamId = _newCamId;
            _alg.PixelLength = _pixelLength;
            _alg.ImageSize = _imageSize;
            _alg.RotationDegree = _rotationDegree;
            _alg.Translation = _translation;
            _alg.BlurKernelSize = _blurKernelSize;
        }

        private bool disposed;
        /// <summary>
        /// The disposed flag makes repeated calls return early, so each camera is closed and the
        /// base disposed only once; cameras are closed only when disposing managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing && InputCameraList != null)
            {
                for (int i = 0, t = InputCameraList.Count; i < t; i++)
                {
                    if (InputCameraList[i].CameraTool != null)
                    {
                        InputCameraList[i].CameraTool.closeCamera();
                    }
                }
            }
            disposed = true;
            base.Dispose(disposing);
        }
    }
}
