/*
 * Wraps a 3D camera as a pipeline tool that publishes color, depth, left and right IR images and a
 * point cloud on output pins. A run moves the shared CameraContext from Closed to Opened, Configed
 * and StartCaptured, then fetches one frame according to the trigger settings. Each step is judged
 * by reading CurrentState afterwards, not by return codes. ConfigureInfo is pushed to the device
 * only while IsConfigDataDirty is set; setters, closing and deserialization raise that flag. The
 * async run follows the same sequence, checks cancellation between steps and runs discovery and
 * frame fetching on the thread pool.
 */
using System.Runtime.Serialization;
using BraviLio.Core;
using BraviLio.Tool.Camera;
using BraviLio.Camera;
using BraviLio.Tool.Common;
using BraviLio.Internal;

namespace BraviLio.Tool
{
    /// <summary>
    /// Only ConfigureInfo and the disposed flag are serialized here. The context, outputs, frame,
    /// timeout and dirty flag are NonSerialized and come back as defaults, which OnDeserialization
    /// partly restores.
    /// </summary>
    [Serializable]
    public class CameraSourceTool : Tool3D, IDeserializationCallback
    {
        /// <summary>
        /// Pins are registered under their property names via nameof, so a renamed property renames
        /// its pin. The context starts Closed, so the first run takes the discovery and open path.
        /// </summary>
        public CameraSourceTool(string? name = null) : base(name)
        {
            OutputPins.Add(new ToolPin(nameof(OutputImageColor), nameof(OutputImageColor)));
            OutputPins.Add(new ToolPin(nameof(OutputImageDepth), nameof(OutputImageDepth)));
            OutputPins.Add(new ToolPin(nameof(OutputImageIRLeft), nameof(OutputImageIRLeft)));
            OutputPins.Add(new ToolPin(nameof(OutputImageIRRight), nameof(OutputImageIRRight)));
            OutputPins.Add(new ToolPin(nameof(OutputPointCloud), nameof(OutputPointCloud)));

            CameraContext = new CameraContext();
            CameraContext.setState(EnCameraState.Closed);

            FetchTimeOut = 20000;
            ConfigureInfo = new CameraConfigInfo();
        }

        /// <summary>
        /// The five outputs are overwritten on every successful run. A failed fetch or closeCamera
        /// sets them to null, so downstream tools never see a stale frame.
        /// </summary>
        [PinType(PinType.Out)]
        [field:NonSerialized]
        public VisionImage? OutputImageColor { get; private set; }
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public VisionImage? OutputImageDepth { get; private set; }
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public VisionImage? OutputImageIRLeft { get; private set; }
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public VisionImage? OutputImageIRRight { get; private set; }
        [PinType(PinType.Out)]
        [field: NonSerialized]
        public PointCloud? OutputPointCloud { get; private set; }


        /// <summary>
        /// This is a field rather than a property so it can be passed by ref to
        /// CameraContext.Configure and Camera.DumpAllFeatures, which write back into it.
        /// </summary>
        public CameraConfigInfo ConfigureInfo;
        [field: NonSerialized]
        public CameraContext? CameraContext { get; private set; }
        /// <summary>
        /// Set to null before each fetch, so a failed fetch cannot republish the previous frame.
        /// </summary>
        [NonSerialized]
        public VisionImageFrame? frameData;
        [field: NonSerialized]
        public int FetchTimeOut { get; set; }
        [field: NonSerialized]
        public bool IsConfigDataDirty { get; set; } = true;
        private bool disposed = false;
        /// <summary>
        /// Deserialization skips constructors and initializers, so the context is rebuilt in the
        /// Closed state here. The dirty flag is forced so the restored settings are reapplied.
        /// FetchTimeOut stays 0 until a run assigns it.
        /// </summary>
        public void OnDeserialization(object? sender)
        {
            if (CameraContext == null)
            {
                CameraContext = new CameraContext();
                CameraContext.setState(EnCameraState.Closed);
            }
            IsConfigDataDirty = true;
        }

        /// <summary>
        /// Needs an opened camera, because Camera is dereferenced without a null check. It records
        /// the device's id, model, firmware and config version in ConfigureInfo, then has the
        /// camera fill ConfigureInfo's features.
        /// </summary>
        public void UpdateOpenedCameraConfigInfo()
        {
            // Evaluated before CameraSource and CameraModel are overwritten, so the saved identity
            // is compared against the newly opened device. Moving it below the assignments would
            // compare the device with itself.
            bool bCameraDeviceChanged = ConfigureInfo.IsSameDeviceOrSameType(CameraContext.Camera!.baseInfo.id, CameraContext.Camera!.baseInfo.modelName);

            ConfigureInfo.CameraSource = CameraContext.Camera!.baseInfo.id;
            ConfigureInfo.CameraModel = CameraContext.Camera!.baseInfo.modelName;
            ConfigureInfo.FirmWareVersion = CameraContext.Camera!.baseInfo.firmwareVersion.ToString();
            ConfigureInfo.ConfigVersion = CameraContext.Camera!.baseInfo.configVersion.ToString();
            Console.WriteLine($"ConfigureInfo.TriggerMode = {ConfigureInfo.TriggerMode} , Native TriggerMode = {CameraContext.Camera!.baseInfo.TriggerMode}");
            // 设备更换，重置所有参数
            if (bCameraDeviceChanged == false)
            {
                // Runs when IsSameDeviceOrSameType returns false. The same bool then tells
                // DumpAllFeatures how to merge the device features.
                ConfigureInfo.Reset();
            }

            CameraContext.Camera?.DumpAllFeatures(ref ConfigureInfo, bCameraDeviceChanged);
        }

        /// <summary>
        /// Returns -1 when the context has no Camera object, or passes through any nonzero code
        /// from Open. It returns 0 only when the state reaches Opened, and only then refreshes
        /// ConfigureInfo from the device.
        /// </summary>
        public int openCamera(string id)
        {
            if (CameraContext.Camera == null)
                return -1;

            var ret = CameraContext.Open(id, ConfigureInfo);
            Log.LogShow($"OpenCamera SN = {id} ret = {ret}");
            if (ret != 0)
                return ret;

            if (CameraContext.CurrentState == EnCameraState.Opened)
            {
                UpdateOpenedCameraConfigInfo();
                return 0;
            }
            else
                return -1;
        }

        /// <summary>
        /// Returns 0 when stopping leaves the context in Opened, otherwise -1.
        /// </summary>
        public int StopCapture()
        {
            CameraContext.StopCapture();
            if (CameraContext.CurrentState != EnCameraState.Opened)
                return -1;
            else
                return 0;
        }
        /// <summary>
        /// A missing Camera counts as already closed and returns 0. The dirty flag is raised only
        /// on a confirmed Closed state, so a later reopen reapplies ConfigureInfo.
        /// </summary>
        public int closeCamera()
        {
            if (CameraContext.Camera == null)
                return 0;

            CameraContext.Close();
            OutputImageColor = null;
            OutputImageDepth = null;
            OutputImageIRLeft = null;
            OutputImageIRRight = null;
            OutputPointCloud = null;
            if (CameraContext.CurrentState == EnCameraState.Closed)
            {
                IsConfigDataDirty = true;
                return 0;
            }
            else
                return -1;
            
        }
        /// <summary>
        /// The dirty flag is cleared whether or not the state reaches Configed. After a failed
        /// call, runs will not retry configuration unless something sets the flag again.
        /// </summary>
        public int Configure()
        {
            if (CameraContext.Camera == null)
                return -1;

            CameraContext.Configure(ref ConfigureInfo);
            IsConfigDataDirty = false;
            if (CameraContext.CurrentState != EnCameraState.Configed)
                return -1;
            else
                return 0;
        }
        /// <summary>
        /// Every failure returns a Failed status with a message; this method does not throw for
        /// them. Steps already reached, such as an open camera, stay in place for the next run.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus runStatus = new ToolRunStatus();

            // An offline camera is released and forced to Closed, and OffLine is cleared. This run
            // fails, and the next run reopens through the Closed branch.
            if (CameraContext.Camera?.OffLine == true)
            {
                Console.WriteLine(" --- InternalRun() --- OffLine == true");
                ReleasePostOffLine();
                Log.LogShow("设备离线!");
                runStatus.Message = "设备离线!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            if (CameraContext.CurrentState == EnCameraState.Closed)
            {
                // Discovery runs only when the shared CameraCenter list is empty. The refreshed
                // list replaces it for every tool that reads CameraCenter.
                if (CameraCenter.CamerasList.Count <= 0)
                {
                    CameraCenter.CamerasList = CameraSingle.RefreshCamerasInfo(false);
                    if (CameraCenter.CamerasList.Count <= 0)
                    {
                        Log.LogShow("没有检索到设备!");
                        runStatus.Message = "没有检索到设备!";
                        runStatus.Result = RunResult.Failed;
                        return runStatus;
                    }
                }

                // An empty source falls back to the first discovered camera. Storing that id in
                // ConfigureInfo keeps later runs on the same device.
                if (string.IsNullOrEmpty(ConfigureInfo.CameraSource))
                {
                    ConfigureInfo.CameraSource = CameraCenter.CamerasList[0].id;
                }

                // The return code is ignored; the state check below decides success.
                openCamera(ConfigureInfo.CameraSource ?? "null");
                if (CameraContext.CurrentState != EnCameraState.Opened)
                {
                    Log.LogShow("打开相机失败!");
                    runStatus.Message = "打开相机失败!";
                    runStatus.Result = RunResult.Failed;
                    return runStatus;
                }
            }

            // Settings are pushed only when dirty, not on every frame. The flag is cleared only
            // after Configed is reached, so a failed configuration is retried on the next run.
            if (IsConfigDataDirty)
            {
                CameraContext.Configure(ref ConfigureInfo);
                if (CameraContext.CurrentState != EnCameraState.Configed)
                {
                    Log.LogShow("配置相机失败!");
                    runStatus.Message = "配置相机失败!";
                    runStatus.Result = RunResult.Failed;
                    return runStatus;
                }
                IsConfigDataDirty = false;
            }

            // Called on every run, including runs where capture was already started. The state
            // must read StartCaptured afterwards.
            CameraContext.StartCapture(ConfigureInfo.CameraSource ?? "null");
            if (CameraContext.CurrentState != EnCameraState.StartCaptured)
            {
                Log.LogShow("捕获失败!");
                runStatus.Message = "捕获失败!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }
            
            frameData = null;
            // Free-run (OFF) and hardware trigger only fetch. Software triggering with OneTrigger
            // or ConsequenceTrigger sends a trigger first. Any other combination fetches nothing
            // and fails as a capture error. Each branch resets FetchTimeOut to 20000, overriding
            // any value set through the property.
            if (ConfigureInfo.TriggerMode == En_TRIGGER_MODE.OFF)
            {
                FetchTimeOut = 20000;
                frameData = CameraContext?.Camera?.FetchFrame(ConfigureInfo.PointCloudEnable, FetchTimeOut
                                                        , ConfigureInfo.RGB_Depth_AlignOutputType);
            }
            else if (ConfigureInfo.IsTrigger_Hardware())
            {
                FetchTimeOut = 20000;
                frameData = CameraContext?.Camera?.FetchFrame(ConfigureInfo.PointCloudEnable, FetchTimeOut
                                                        , ConfigureInfo.RGB_Depth_AlignOutputType);
            }
            else if (ConfigureInfo.TriggerOption == EnTriggerOption.OneTrigger
                || ConfigureInfo.TriggerOption == EnTriggerOption.ConsequenceTrigger)
            {
                FetchTimeOut = 20000;
                // ret is null when there is no camera. Because null == 0 is false, no fetch
                // happens then, and none happens for a nonzero trigger result either.
                int? ret = CameraContext?.Camera?.SendSoftTrigger();
                if (ret == 0)
                {
                    frameData = CameraContext?.Camera?.FetchFrame(ConfigureInfo.PointCloudEnable, FetchTimeOut
                                                            , ConfigureInfo.RGB_Depth_AlignOutputType);
                }
            }

            if (frameData != null)
            {
                OutputImageColor = frameData.colorImg;
                OutputImageDepth = frameData.depthImg;
                OutputImageIRLeft = frameData.irLeftImg;
                OutputImageIRRight = frameData.irRightImg;
                OutputPointCloud = frameData.pointCloud;

                runStatus.Message = "";
                runStatus.Result = RunResult.Success;
            }
            else
            {
                OutputImageColor = null;
                OutputImageDepth = null;
                OutputImageIRLeft = null;
                OutputImageIRRight = null;
                OutputPointCloud = null;

                runStatus.Message = "捕获失败!";
                runStatus.Result = RunResult.Failed;
            }

            return runStatus;
        }
        /// <summary>
        /// Mirrors InternalRun. A cancellation request ends the run with a Failed status instead of
        /// throwing. Cancellation is checked only between steps: the token is not passed to
        /// Task.Run or FetchFrame, so a fetch in progress runs until it finishes or times out.
        /// </summary>
        protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default)
        {
            ToolRunStatus runStatus = new ToolRunStatus();

            if (CameraContext.Camera?.OffLine == true)
            {
                Console.WriteLine(" --- InternalRunAsync() --- OffLine == true");
                ReleasePostOffLine();
                Log.LogShow(ConfigureInfo.CameraSource + " 设备离线!");
                runStatus.Message = ConfigureInfo.CameraSource + " 设备离线!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                Log.LogShow(ConfigureInfo.CameraSource + " 暂停捕获!");
                runStatus.Message = ConfigureInfo.CameraSource + " 暂停捕获!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            if (CameraContext.CurrentState == EnCameraState.Closed)
            {
                if (CameraCenter.CamerasList.Count <= 0)
                {
                    // Only device discovery and frame fetching are moved to the thread pool.
                    // openCamera, Configure and StartCapture below still run on the calling
                    // thread.
                    CameraCenter.CamerasList = await Task.Run(() => CameraSingle.RefreshCamerasInfo(false));
                    if (CameraCenter.CamerasList.Count <= 0)
                    {
                        Log.LogShow("没有检索到设备!");
                        runStatus.Message = "没有检索到设备!";
                        runStatus.Result = RunResult.Failed;
                        return runStatus;
                    }
                }

                if (string.IsNullOrEmpty(ConfigureInfo.CameraSource))
                {
                    ConfigureInfo.CameraSource = CameraCenter.CamerasList[0].id;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    Log.LogShow(ConfigureInfo.CameraSource + " 暂停捕获!");
                    runStatus.Message = ConfigureInfo.CameraSource + " 暂停捕获!";
                    runStatus.Result = RunResult.Failed;
                    return runStatus;
                }

                openCamera(ConfigureInfo.CameraSource ?? "null");
                if (CameraContext.CurrentState != EnCameraState.Opened)
                {
                    Log.LogShow(ConfigureInfo.CameraSource + " 打开失败!");
                    runStatus.Message = ConfigureInfo.CameraSource + "打开失败!";
                    runStatus.Result = RunResult.Failed;
                    return runStatus;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                Log.LogShow(ConfigureInfo.CameraSource + " 暂停捕获!");
                runStatus.Message = ConfigureInfo.CameraSource + " 暂停捕获!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            if (IsConfigDataDirty)
            {
                CameraContext.Configure(ref ConfigureInfo);
                if (CameraContext.CurrentState != EnCameraState.Configed)
                {
                    Log.LogShow(ConfigureInfo.CameraSource + " 配置失败!");
                    runStatus.Message = ConfigureInfo.CameraSource + " 配置失败!";
                    runStatus.Result = RunResult.Failed;
                    return runStatus;
                }
                IsConfigDataDirty = false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                Log.LogShow(ConfigureInfo.CameraSource + " 暂停捕获!");
                runStatus.Message = ConfigureInfo.CameraSource + " 暂停捕获!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            CameraContext.StartCapture(ConfigureInfo.CameraSource ?? "null");
            
            if (CameraContext.CurrentState != EnCameraState.StartCaptured)
            {
                Log.LogShow(ConfigureInfo.CameraSource + " 启动捕获失败!");
                runStatus.Message = ConfigureInfo.CameraSource + " 启动捕获失败!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                Log.LogShow(ConfigureInfo.CameraSource + " 暂停捕获!");
                runStatus.Message = ConfigureInfo.CameraSource + " 暂停捕获!";
                runStatus.Result = RunResult.Failed;
                return runStatus;
            }

            frameData = null;
            if (ConfigureInfo.TriggerMode == En_TRIGGER_MODE.OFF)
            {
                FetchTimeOut = 20000;
                // The lambda reads CameraContext and ConfigureInfo when it runs on the pool, not
                // when it is queued.
                frameData = await Task.Run(() => CameraContext?.Camera?.FetchFrame(ConfigureInfo.PointCloudEnable, FetchTimeOut
                                                        , ConfigureInfo.RGB_Depth_AlignOutputType));
            }
            else if (ConfigureInfo.IsTrigger_Hardware())
            {
                FetchTimeOut = 20000;
                frameData = await Task.Run(() => CameraContext?.Camera?.FetchFrame(ConfigureInfo.PointCloudEnable, FetchTimeOut
                                                        , ConfigureInfo.RGB_Depth_AlignOutputType));
            }
            else if (ConfigureInfo.TriggerOption == EnTriggerOption.OneTrigger
                || ConfigureInfo.TriggerOption == EnTriggerOption.ConsequenceTrigger)
            {
                FetchTimeOut = 20000;
                // The trigger and the fetch share one pool task so they stay in order. The task
                // returns null when the trigger result is not 0, which ends the run as a capture
                // failure.
                frameData = await Task.Run(() =>
                {
                    int? ret = CameraContext?.Camera?.SendSoftTrigger();
                    if (ret == 0)
                    {
                        return CameraContext?.Camera?.FetchFrame(ConfigureInfo.PointCloudEnable, FetchTimeOut
                                                                , ConfigureInfo.RGB_Depth_AlignOutputType);
                    }

                    return null;
                });
            }
            

            if (frameData != null)
            {
                OutputImageColor = frameData.colorImg;
                OutputImageDepth = frameData.depthImg;
                OutputImageIRLeft = frameData.irLeftImg;
                OutputImageIRRight = frameData.irRightImg;
                OutputPointCloud = frameData.pointCloud;

                runStatus.Message = "";
                runStatus.Result = RunResult.Success;
            }
            else
            {
                OutputImageColor = null;
                OutputImageDepth = null;
                OutputImageIRLeft = null;
                OutputImageIRRight = null;
                OutputPointCloud = null;

                runStatus.Message = "捕获失败!";
                runStatus.Result = RunResult.Failed;
            }

            return runStatus;
        }

        /// <summary>
        /// The value reaches the device only on the next run or Configure call, through the dirty
        /// flag. It always returns 0.
        /// </summary>
        public int SetDepthPower(int value)
        {
            ConfigureInfo.DepthPower = value;
            IsConfigDataDirty = true;
            return 0;
        }

        public int getTriggerMode()
        {
            return 1;
        }

        /// <summary>
        /// Writes the trigger mode straight to the camera and, on success, keeps the value the
        /// camera returned through ref. It does not touch the dirty flag. The loop runs only when
        /// AllFeatureList has exactly six groups and scans the sixth one. The first entry with
        /// feature ID 17665 is written as a bool, and the method then returns.
        /// </summary>
        public void ForceConfig()
        {
            int tmp = (int)ConfigureInfo.TriggerMode;
            int? ret = CameraContext.Camera?.SetTriggerMode(ref tmp);
            if (ret == 0)
            {
                ConfigureInfo.TriggerMode = (En_TRIGGER_MODE)tmp;
            }

            if (ConfigureInfo.AllFeatureList != null && ConfigureInfo.AllFeatureList.Count == 6)
            {
                for (int i = 0; i < ConfigureInfo.AllFeatureList[5].Count; i++)
                {
                    if (ConfigureInfo.AllFeatureList[5][i].FeatureID == 17665u)
                    {
                        bool bValue = Convert.ToBoolean(ConfigureInfo.AllFeatureList[5][i].Curvalue);
                        ret = CameraContext.Camera?.SetBool(4194304u,
                                                            17665u,
                                                            bValue);
                        Console.WriteLine($"LASER Auto Ctrl value = {bValue} , ret = {ret}");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The disposed flag makes repeated calls a no-op. The camera is closed only on the
        /// disposing path, before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if(disposing)
            {
                closeCamera();
            }
            disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Calls stopCapture and close on the camera directly, bypassing the context's state
        /// transitions, and only logs their codes. It then clears OffLine and forces Closed, so the
        /// next run reopens. Unlike closeCamera, it leaves IsConfigDataDirty unchanged.
        /// </summary>
        public void ReleasePostOffLine()
        {
            if (CameraContext.Camera != null)
            {
                int ret = CameraContext.Camera.stopCapture();
                Console.WriteLine($" --- ReleasePostOffLine() --- 1 ret = {ret}");
                ret = CameraContext.Camera.close();
                Console.WriteLine($" --- ReleasePostOffLine() --- 2 ret = {ret}");
                CameraContext.Camera.OffLine = false;
                CameraContext.ForceSetState = EnCameraState.Closed;
                Console.WriteLine($" --- ReleasePostOffLine() --- 3 ");
            }
        }
    }
}
