/*
 * Wraps one native camera device, whose handle is created in the constructor and passed to most
 * native calls, each returning an int status where 0 means success. Static members set up the
 * native library and list the attached devices in a shared native vector. An instance is opened
 * with open, set up with configureComponent and configureFrameBuffers, then driven with
 * startCapture, FetchFrame and stopCapture before close. Feature values are cached in six
 * per-component lists gathered in AllFeatureList; DumpAllFeatures fills them, and the
 * custom-feature setters keep their entries in step. A native callback marks the camera offline
 * and forwards the message to ControlCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using static BraviLio.Core.CameraDelegates;

namespace BraviLio.Camera
{
    public class CameraSingle
    {
        /// <summary>
        /// Handle from camera_new1, assigned only in the constructor and passed as the first
        /// argument to the instance's native calls.
        /// </summary>
        private IntPtr _devicePtr = default;

        /// <summary>
        /// Passed by ref to openCamera, which can fill it in; open writes the requested trigger
        /// mode into it first.
        /// </summary>
        public VisionDeviceBaseInfo baseInfo = default;

        private int m_runningStatus = 0;

        public VisionDeviceConfigureInfo ConfigureNativeInfo;

        /// <summary>
        /// Holding the delegate in a field keeps a managed reference, so the garbage collector does
        /// not reclaim it while native code can still call it through SetCallback.
        /// </summary>
        public CameraEventCallback callback;

        /// <summary>
        /// Invoked from CSharpCallbackFunction with the native message id and the sn string, on
        /// whatever thread the native library raises the callback on.
        /// </summary>
        public Action<int,string> ControlCallback;

        public CameraSingle()
        {
            _devicePtr = NativeMethods.camera_new1();
            baseInfo = new VisionDeviceBaseInfo();
            // The order of these Add calls fixes each list's index: 0 device, 1 depth, 2 color, 3
            // IR left, 4 IR right, 5 laser. configureComponent reads index 5 as the laser list,
            // and DumpAllFeatures maps index i through CameraDefine.GetComponentID(i), so
            // reordering breaks both.
            AllFeatureList.Add(DeviceFeaturesList);
            AllFeatureList.Add(DepthFeaturesList);
            AllFeatureList.Add(ColorFeaturesList);
            AllFeatureList.Add(IRLeftFeaturesList);
            AllFeatureList.Add(IRRightFeaturesList);
            AllFeatureList.Add(LaserFeaturesList);
            callback = new CameraEventCallback(CSharpCallbackFunction);
            // Registers the stored delegate with the native library so device messages reach
            // CSharpCallbackFunction.
            NativeMethods.SetCallback(callback);
        }
        /// <summary>
        /// 初始化库
        /// </summary>
        /// <returns></returns>
        public static int InitCameraLib()
        {
            return NativeMethods.initLib();
        }

        /// <summary>
        /// 刷新设备，获得设备基本信息
        /// </summary>
        /// <param name="TryOpenCamera">是否试图打开相机</param>
        /// <returns></returns>
        public static List<VisionDeviceBaseInfo> RefreshCamerasInfo(bool TryOpenCamera)
        {
            // The native call refills the static DeviceBaseInfoVecs; the returned List is a new
            // collection built from it on each call.
            NativeMethods.refreshDevices(DeviceBaseInfoVecs.RawPtr, TryOpenCamera);
            return new List<VisionDeviceBaseInfo>(DeviceBaseInfoVecs.ToArray());
        }

        public bool OffLine { get; set; }

        /// <summary>
        /// Static, so every instance and every RefreshCamerasInfo call share this one native
        /// vector.
        /// </summary>
        public static Internal.PInvoke.VectorOfDeviceBaseInfo DeviceBaseInfoVecs = new Internal.PInvoke.VectorOfDeviceBaseInfo();
        /// <summary>
        /// 打开相机
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int open(string id,CameraConfigInfo config)
        {
            // The requested mode goes into baseInfo before openCamera because the struct is the
            // only channel into the native open; the native side may change it through ref, which
            // is why the log prints both values.
            baseInfo.TriggerMode = (int)config.TriggerMode;
            int result = NativeMethods.openCamera(_devicePtr, id, ref baseInfo);
            Console.WriteLine($"CameraSingle open() = {config.TriggerMode} , Native TriggerMode = {baseInfo.TriggerMode}");
            // OffLine is cleared only on success; on failure it keeps its previous value, which
            // starts as false.
            if (result==0)
            {
                OffLine = false;
            }
            return result;
        }

        /// <summary>
        /// 配置所打开相机的参数信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int configureComponent(ref CameraConfigInfo info)
        {
            // Builds a fresh native configuration from info; fields not set here keep their
            // default values.
            VisionDeviceConfigureInfo configInfo = new VisionDeviceConfigureInfo();
            configInfo.depthEnable = info.DepthEnable;
            configInfo.colorEnable = info.ColorEnable;
            configInfo.irLeftEnable = info.IRLeftEnable;
            configInfo.irRightEnable = info.IRRightEnable;
            configInfo.PointCloudEnable = info.PointCloudEnable;

            // The laser auto-control flag is read only when exactly six component lists are
            // present, from the laser list at index 5. The first entry with ID 0x4501 wins; a
            // Curvalue of 1f gives true and 0f gives false. With no such entry the flag stays
            // false.
            if (info.AllFeatureList != null && info.AllFeatureList.Count == 6)
            {
                for (int i = 0; i < info.AllFeatureList[5].Count;i++)
                {
                    if (info.AllFeatureList[5][i].FeatureID == 0x4501u)
                    {
                        bool laserAutoCtrl = Convert.ToBoolean(info.AllFeatureList[5][i].Curvalue);
                        Console.WriteLine($" ------ Configure laserAutoCtrl = {laserAutoCtrl}");
                        configInfo.laserAutoCtrl = laserAutoCtrl;
                        break;
                    }
                }
            }
            configInfo.triggerMode = (int)info.TriggerMode;
            configInfo.depthImageMode = info.ImageMode_Depth;
            configInfo.colorImageMode = info.ImageMode_Color;
            configInfo.depthPower = info.DepthPower;

            // configInfo goes by ref, so the native side can change the image modes it accepted;
            // on 0 they are copied back into info, and on failure info keeps the requested modes.
            int result = NativeMethods.Camera_ConfigureComponent(_devicePtr, ref configInfo);
            if (result == 0)
            {
                info.ImageMode_Depth = configInfo.depthImageMode;
                info.ImageMode_Color = configInfo.colorImageMode;
            }
            return result;
        }

        /// <summary>
        /// 配置相机的Buffers
        /// </summary>
        /// <returns></returns>
        public int configureFrameBuffers()
        {
            return NativeMethods.configureFrameBuffers(_devicePtr);
        }

        /// <summary>
        /// 获取部件开关
        /// </summary>
        /// <param name="compid"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public int GetComponentEnable(uint compid, ref bool enable)
        {
            return NativeMethods.Device_GetComponentEnable(_devicePtr, compid, ref enable);
        }
        /// <summary>
        /// 设施部件开关
        /// </summary>
        /// <param name="compid"></param>
        /// <param name="enable"></param>
        /// <returns>0:成功</returns>
        public int SwitchComponentsEnable(uint compid, bool enable) 
        {
            return NativeMethods.switchComponentsEnable(_devicePtr, compid, enable);
        }

        public int getComponentFeatureEnable(uint compid, uint featureid, ref bool enable) 
        {
            return NativeMethods.getComponentFeatureEnable(_devicePtr, compid, featureid, ref enable);
        }


        /// <summary>
        /// Six per-component feature counts, one per AllFeatureList index, written by the native
        /// side in DumpAllFeatures and GetFeaturesStatus; both methods clear and reuse this array,
        /// so each call overwrites the counts left by the other.
        /// </summary>
        public int[] FeatureNumsAry = new int[6];

        public List<FeatureInfo> DeviceFeaturesList = new List<FeatureInfo>();
        public List<FeatureInfo> DepthFeaturesList = new List<FeatureInfo>();
        public List<FeatureInfo> ColorFeaturesList = new List<FeatureInfo>();
        public List<FeatureInfo> IRLeftFeaturesList = new List<FeatureInfo>();
        public List<FeatureInfo> IRRightFeaturesList = new List<FeatureInfo>();
        public List<FeatureInfo> LaserFeaturesList = new List<FeatureInfo>();

        /// <summary>
        /// Holds the six lists in the order set by the constructor; DumpAllFeatures clears and
        /// refills them in place rather than replacing them.
        /// </summary>
        public List<List<FeatureInfo>> AllFeatureList = new List<List<FeatureInfo>>();


        public bool HasComponent(uint compid)
        {
            bool presented = false;
            // A failed native query returns false, the same as a component that is absent.
            int result = NativeMethods.Camera_HasComponent(_devicePtr ,compid, ref presented);
            if(result==0)
                return presented;
            return false;
        }

        public bool HasTrigger()
        {
            bool supported = false;
            // As in HasComponent, a failed native query reads as not supported.
            int result = NativeMethods.Camera_HasTrigger(_devicePtr, ref supported);
            if (result==0)
                return supported;
            return false;
        }

        /// <summary>
        /// Serialises startCapture, StartCapture_Async and stopCapture, so a start and a stop never
        /// run at the same time.
        /// </summary>
        public object locker = new object();
        /// <summary>
        /// 开始采集
        /// </summary>
        /// <returns></returns>
        public int startCapture()
        {
            lock (locker)
            {
                int result = NativeMethods.startCapture(_devicePtr);
                return result;
            }
        }

        public async Task<int> StartCapture_Async()
        {
            // Runs the same locked start on a thread-pool thread, so the caller can await it
            // without blocking while another start or stop holds the lock.
            return await Task<int>.Run(() =>
            {
                lock (locker)
                {
                    int result = NativeMethods.startCapture(_devicePtr);
                    return result;
                }
            });
        }

        /// <summary>
        /// 停止采集
        /// </summary>
        /// <returns></returns>
        public int stopCapture()
        {
            lock (locker)
            {
                int result = NativeMethods.stopCapture(_devicePtr);
                return result;
            }
        }

        /// <summary>
        /// 关闭相机采集
        /// </summary>
        /// <returns></returns>
        public int close()
        {
            return NativeMethods.close(_devicePtr);
        }

        /// <summary>
        /// 设置Depth激光功率
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetDepthPower(int value) 
        {
            // Fixed component and feature IDs; GetDepthPower reads the same pair.
            return NativeMethods.setInt(_devicePtr, 0x400000u, 0x1500u, value);
        }

        /// <summary>
        /// 获取Depth激光功率
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetDepthPower(ref int value)
        {
            return NativeMethods.getInt(_devicePtr, 0x400000u, 0x1500u, ref value);
        }

        public void setDeviceRunningStatus(int value) {
            m_runningStatus = value;
        }

        /// <summary>
        /// 设置触发模式
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetTriggerMode(ref int value)
        {
            return NativeMethods.SetTriggerMode(_devicePtr, ref value);
        }

        public int GetTriggerMode(ref int value)
        {
            return NativeMethods.GetTriggerMode(_devicePtr, ref value);
        }


        public int SetTriggerOption(EnTriggerOption option)
        {
            // Restarts capture: a failed stop returns its code without starting again, otherwise
            // the start's code is returned.
            int result = stopCapture();
            if (result != 0) {
                return result;
            }
            result = startCapture();
            return result;
        }


        /// <summary>
        /// 发送软触发
        /// </summary>
        /// <returns></returns>
        public int SendSoftTrigger()
        {
            return NativeMethods.sendSoftTrigger(_devicePtr);
        }

        /// <summary>
        /// 取一帧数据(未开启的组件为 null)
        /// </summary>
        /// <param name="pointCloudEnable">是否输出点云</param>
        /// <param name="timeoutMs">超时(ms)</param>
        /// <param name="alignType">RGB与深度对齐输出方式</param>
        /// <returns>失败或超时返回 null</returns>
        public VisionImageFrame? FetchFrame(bool pointCloudEnable, int timeoutMs, EnRGBDepthAlignOutputType alignType)
        {
            IntPtr color = default, depth = default, irLeft = default, irRight = default, cloud = default;
            // The native call writes one pointer per output; those it leaves at zero mark
            // components it did not produce, and they become null below.
            int result = Camera_FetchFrame(_devicePtr, pointCloudEnable, timeoutMs, (int)alignType,
                ref color, ref depth, ref irLeft, ref irRight, ref cloud);
            if (result != 0)
                return null;
            // Each non-zero pointer is wrapped with false as the second constructor argument, and
            // no native image is deleted here; GetRGBandDepthPreviewImage passes true instead.
            return new VisionImageFrame
            {
                colorImg = color == IntPtr.Zero ? null : new VisionImage(color, false),
                depthImg = depth == IntPtr.Zero ? null : new VisionImage(depth, false),
                irLeftImg = irLeft == IntPtr.Zero ? null : new VisionImage(irLeft, false),
                irRightImg = irRight == IntPtr.Zero ? null : new VisionImage(irRight, false),
                pointCloud = cloud == IntPtr.Zero ? null : new PointCloud(cloud, false),
            };
        }

        /// <summary>
        /// U1 marshals the bool as a single byte, the layout a C++ bool parameter expects under
        /// Cdecl.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Camera_FetchFrame(IntPtr dev, [MarshalAs(UnmanagedType.U1)] bool pointCloudEnable, int timeoutMs, int alignType,
            ref IntPtr color, ref IntPtr depth, ref IntPtr irLeft, ref IntPtr irRight, ref IntPtr pointCloud);

        /// <summary>
        /// 获取自适应分辨率列表
        /// </summary>
        /// <param name="compid"></param>
        /// <returns></returns>
        public int[] GetResolutions(int compid)
        {
            // The native vector is copied into a managed array and then disposed, so the returned
            // array does not depend on it.
            VectorOfInt32 resultsVec = new VectorOfInt32();
            NativeMethods.getResolutions(_devicePtr, compid, resultsVec.RawPtr);
            int[] result = resultsVec.ToArray();
            resultsVec.Dispose();
            return result;
        }

        /// <summary>
        /// 根据之前保存校验过的参数赋值设备
        /// </summary>
        /// <param name="localFeatures"></param>
        private void SetAllFeaturesByLocal(List<List<FeatureInfo>> localFeatures)
        {

            // Local and device lists are paired by index, so local data must keep the same
            // component order; extra lists on either side are ignored.
            for (int i = 0, len = Math.Min(AllFeatureList.Count, localFeatures.Count); i < len; i++)
            {
                List<FeatureInfo> localCompFeatures = localFeatures[i];
                if (localCompFeatures.Count > 0)
                {
                    List<FeatureInfo> CompFeatures = AllFeatureList[i];
                    for (int j = 0, len2 = CompFeatures.Count; j < len2; j++)
                    {
                        // Features are matched by ID within the paired component only; device
                        // features with no local match keep their current values.
                        FeatureInfo localFeature = localCompFeatures.Find(feat =>
                        {
                            return feat.FeatureID == CompFeatures[j].FeatureID;
                        });
                        if (localFeature != null)
                        {
                            // IDs below 0x9000 go through the typed native setters chosen by
                            // FeatureType, and the cached value is updated only when the setter
                            // returns 0, so the cache never shows a value the device rejected.
                            if (localFeature.FeatureID < 0x9000)
                            {
                                En_FEATURE_TYPE featType = (En_FEATURE_TYPE)localFeature.FeatureType;
                                if (En_FEATURE_TYPE.TY_FEATURE_INT == featType)
                                {
                                    if (SetInt((uint)localFeature.ComponentID, (uint)localFeature.FeatureID, (int)localFeature.Curvalue) == 0)
                                    {
                                        CompFeatures[j].Curvalue = localFeature.Curvalue;
                                    }
                                }
                                else if (En_FEATURE_TYPE.TY_FEATURE_FLOAT == featType)
                                {
                                    if (SetFloat((uint)localFeature.ComponentID, (uint)localFeature.FeatureID, localFeature.Curvalue) == 0)
                                    {
                                        CompFeatures[j].Curvalue = localFeature.Curvalue;
                                    }
                                }
                                else if (En_FEATURE_TYPE.TY_FEATURE_BOOL == featType)
                                {
                                    if (SetBool((uint)localFeature.ComponentID, (uint)localFeature.FeatureID, Convert.ToBoolean(localFeature.Curvalue)) == 0)
                                    {
                                        CompFeatures[j].Curvalue = localFeature.Curvalue;
                                    }
                                }
                                else if (En_FEATURE_TYPE.TY_FEATURE_ENUM == featType)
                                {
                                    if (SetEnum((uint)localFeature.ComponentID, (uint)localFeature.FeatureID, localFeature.CurUInt) == 0)
                                    {
                                        CompFeatures[j].CurUInt = localFeature.CurUInt;
                                    }
                                }
                                else if (En_FEATURE_TYPE.TY_FEATURE_BYTEARRAY == featType)
                                {
                                    if (SetByteArray((uint)localFeature.ComponentID , (uint)localFeature.FeatureID, localFeature.Array) == 0)
                                    {
                                        // A new list is built so the cached feature does not share
                                        // the local feature's byte list.
                                        CompFeatures[j].Array = new List<byte>(localFeature.Array.ToArray());
                                    }
                                }
                            }
                            else
                            {
                                //自定义的Feature
                                switch (localFeature.FeatureID)
                                {
                                    // These custom setters update the matching ColorFeaturesList
                                    // entry themselves on success, so no cache write is needed
                                    // here.
                                    case 0x9001u:
                                        SetColorISPEnabled(Convert.ToBoolean(localFeature.Curvalue));
                                        break;
                                    case 0x9002u:
                                        SetUndistortEnabled(Convert.ToBoolean(localFeature.Curvalue));
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddCustomFeatures(En_DEVICE_COMPONENT compid,List<FeatureInfo> compFeatureList)
        {
            FeatureInfo[] _features = null;
            // Components with no entry in CameraCustomFeaturesDictionary get nothing added.
            if(CameraDefine.CameraCustomFeaturesDictionary.TryGetValue(
                compid , out _features))
            {
                for (int i = 0, len = _features.Length; i < len; i++)
                {
                    FeatureInfo feature = _features[i];
                    if(feature.FeatureID == 0x9001u)
                    {
                        bool? on = this.GetColorISPEnabled();
                        if (on != null)
                        {
                            // The live ISP state overrides the default value, as 1f for on or 0f
                            // for off.
                            feature.Curvalue = (on == true) ? 1f : 0f;
                        }
                    }
                    // Stamped with the component so later SetAllFeaturesByLocal calls can route it
                    // by ComponentID.
                    feature.ComponentID = (uint)compid;
                    compFeatureList?.Add(feature);
                }
            }
        }


        public void DumpAllFeatures(ref CameraConfigInfo localInfo, bool isSam)
        {
            // Counts are cleared first so that no stale count from an earlier call remains if the
            // native side leaves an entry unwritten.
            Array.Clear(FeatureNumsAry, 0, FeatureNumsAry.Length);
            NativeMethods.DumpAllFeatures(_devicePtr, AllFeaturesVec.RawPtr, FeatureNumsAry);
            //DumpAllFeatures
            VisionDeviceFeatureInfo[] featureInfos = AllFeaturesVec.ToArray();
            //Clear datas
            int length1 = FeatureNumsAry.Length;
            for (int i = 0; i < length1; i++)
            {
                AllFeatureList[i].Clear();
            }
            // featureInfos is one flat array split by the counts; for counts {3,2,0,1,0,4}, list 0
            // takes entries 0–2, list 1 takes 3–4, list 3 takes 5 and list 5 takes 6–9.
            int k = 0;
            for (int i = 0; i < length1; i++)
            {
                for (int j = 0; j < FeatureNumsAry[i];j++)
                {
                    AllFeatureList[i].Add(featureInfos[k].ToFeatureInfo());
                    k++;
                }
                // Custom features are appended after each component's native features.
                AddCustomFeatures(CameraDefine.GetComponentID(i), AllFeatureList[i]);
            }

            Console.WriteLine($"DumpAllFeatures() localFeatures.Count = {localInfo.AllFeatureList?.Count} isSam = {isSam}");
            // Saved local values are pushed to the device only when isSam is true and local lists
            // exist; otherwise the freshly read device values stand.
            if (isSam)
            {
                if (localInfo.AllFeatureList != null && localInfo.AllFeatureList.Count > 0)
                {
                    SetAllFeaturesByLocal(localInfo.AllFeatureList);
                }
            }
            // localInfo now refers to this instance's lists, so later changes through either
            // reference are seen by both.
            localInfo.AllFeatureList = AllFeatureList;
        }

        public VectorOfFeatureInfo AllFeaturesVec = new VectorOfFeatureInfo();

        /// <summary>
        /// 根据DeviceLifeCycleMode刷新Features
        /// 该函数执行后<see cref="AllFeatureList"/>中获取的Feature将被刷新
        /// </summary>
        /// <param name="lifeCycleMode">
        /// 力度等级：
        ///     “fc”(full capture)：全量Feature
        ///     “ps”(partial sync)：部分Feature
        /// </param>
        /// <returns>
        /// 以组件列表，Dictionary保存对应Feature数组的列表
        /// </returns>
        public List<Dictionary<uint, FeatureInfo>> GetFeaturesStatus(string lifeCycleMode)
        {
            Array.Clear(FeatureNumsAry, 0, FeatureNumsAry.Length);
            // Uses its own vector, disposed by the using block, and leaves AllFeaturesVec and
            // AllFeatureList untouched.
            using (VectorOfFeatureInfo vectorOfFeatureInfo = new VectorOfFeatureInfo())
            {
                int result = NativeMethods.Camera_RefreshFeaturesStatus(_devicePtr,
                    lifeCycleMode ,vectorOfFeatureInfo.RawPtr, FeatureNumsAry);
                if(result != 0)
                {
                    // On a non-zero status the caller gets null, not an empty list.
                    return null;
                }
                VisionDeviceFeatureInfo[] featureInfos = vectorOfFeatureInfo.ToArray();
                List<Dictionary<uint, FeatureInfo>> rslts = new List<Dictionary<uint, FeatureInfo>>();
                int k = 0;
                int length1 = FeatureNumsAry.Length;
                for (int i = 0; i < length1; i++)
                {
                    Dictionary<uint, FeatureInfo> comp_dictionary = new Dictionary<uint, FeatureInfo>();
                    for (int j = 0; j < FeatureNumsAry[i]; j++)
                    {
                        // Keyed by feature ID within one component; a repeated ID in the same
                        // component makes Dictionary.Add throw ArgumentException.
                        comp_dictionary.Add(featureInfos[k].featureID, featureInfos[k].ToFeatureInfo_least());
                        k++;
                    }
                    rslts.Add(comp_dictionary);
                }
                return rslts;
            }
        }

        #region 设置值
        public int SetBool(uint compid, uint featid,bool value)
        {
            return NativeMethods.setBool(_devicePtr, compid, featid, value);
        }
        public bool GetBool(uint compid, uint featid)
        {
            bool flag = false;
            NativeMethods.getBool(_devicePtr ,compid, featid, ref flag);
            return flag;
        }
        public int SetInt(uint compid, uint featid, int value)
        {
            return NativeMethods.setInt(_devicePtr, compid, featid, value);
        }
        public int GetInt(uint compid ,uint featid ,ref int outInt )
        {
            return NativeMethods.getInt(_devicePtr, compid, featid, ref outInt);
        }

        public int SetFloat(uint compid, uint featid,float value)
        {
            return NativeMethods.setFloat(_devicePtr, compid, featid, value);
        }

        public int GetFloat(uint compid, uint featid, ref float outValue)
        {
            return NativeMethods.getFloat(_devicePtr, compid, featid ,ref outValue);
        }
        public int SetEnum(uint compid, uint featid, uint value)
        {
            return NativeMethods.setEnum(_devicePtr, compid, featid, value);
        }
        public int GetEnum(uint compid, uint featid, ref uint outInt)
        {
            return NativeMethods.getEnum(_devicePtr, compid, featid, ref outInt);
        }

        /// <summary>
        /// Returns the status with the bytes on success, or with null on failure.
        /// </summary>
        public (int ,List<byte>) GetByteArray(uint compid, uint featid)
        {
            VectorOfByte arr = new VectorOfByte();
            List<byte> results = null;
            int resl = NativeMethods.Camera_getByteArray(_devicePtr ,compid ,featid, arr.RawPtr);
            if (resl == 0)
            {
                results = new List<byte>(arr.ToArray());
            }
            return (resl , results);
        }

        public int SetByteArray(uint compid, uint featid , List<byte> bytes)
        {
            // The list is handed to a native vector whose pointer goes to the setter.
            VectorOfByte arr = new VectorOfByte(bytes);
            return NativeMethods.Camera_setByteArray(_devicePtr ,compid ,featid ,arr.RawPtr);
        }

        #endregion
        public void CSharpCallbackFunction(int msgid, string sn)
        {
            Console.WriteLine("CSharpCallbackFunction() Threadid = " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
            Console.WriteLine($"CSharpCallbackFunction() msgid = {msgid} ， SN = {sn}");
            // Every message id marks the camera offline, whatever its value; only a successful
            // open clears the flag.
            this.OffLine = true; //脱机
            if(ControlCallback != null)
            {
                ControlCallback(msgid, sn);
            }
        }

        #region SDK接口获得彩色ISP设置的是否开启
        /// <summary>
        /// On success the cached 0x9001 entry in ColorFeaturesList is set to 1f or 0f, so the cache
        /// matches the device.
        /// </summary>
        public int SetColorISPEnabled(bool value)
        {
            int resl =  NativeMethods.Camera_SetColorISPEnabled(_devicePtr, value);
            if (resl == 0)
            {
                FeatureInfo findFeatureClrIsp = this.ColorFeaturesList.Find(e =>
                {
                    return e.FeatureID == 0x9001u;
                });
                if(findFeatureClrIsp != null)
                {
                    findFeatureClrIsp.Curvalue = Convert.ToSingle(value);
                }
            }
            return resl;
        }

        /// <summary>
        /// 获取彩色ISP开关标识
        /// </summary>
        /// <returns></returns>
        public bool GetColorISPEnabled()
        {
            return NativeMethods.Camera_GetColorISPEnabled(_devicePtr);
        }

        /// <summary>
        /// Same pattern as SetColorISPEnabled, for the cached 0x9002 entry.
        /// </summary>
        public int SetUndistortEnabled(bool value)
        {
            int resl = NativeMethods.Camera_SetUndistortEnabled(_devicePtr, value);
            if(resl == 0)
            {
                FeatureInfo findFeature = this.ColorFeaturesList.Find(e =>
                {
                    return e.FeatureID == 0x9002u;
                });
                if(findFeature != null)
                {
                    findFeature.Curvalue = Convert.ToSingle(value);
                }
            }
            return resl;
        }

        /// <summary>
        /// 获取畸变开关标识
        /// </summary>
        /// <returns></returns>
        public bool GetUndistrotEnabled()
        {
            return NativeMethods.Camera_GetUndistortEnabled(_devicePtr);
        }
        #endregion
        #region HDR setting
        public (int, bool, byte, byte) GetHDR(En_DEVICE_COMPONENT compid)
        {
            // The out values start as false and 0 and are returned together with the status
            // whatever it is.
            bool hDREnabled = false;
            byte hDRP0 = 0, hDRP1 = 0;
            int reslt = NativeMethods.Camera_GetHDR(_devicePtr, (uint)compid ,ref hDREnabled,ref hDRP0,ref hDRP1);
            return (reslt, hDREnabled, hDRP0, hDRP1);
        }
        public int SetHDR(En_DEVICE_COMPONENT compid , bool enabled, uint p0,uint p1)
        {
            return NativeMethods.Camera_SetHDR(_devicePtr, (uint)compid, enabled ,p0, p1);
        }
        public int SetHDRParams(En_DEVICE_COMPONENT compid, uint p0, uint p1)
        {
            return NativeMethods.Camera_SetHDRParams(_devicePtr, (uint)compid , p0 ,p1);
        }
        #endregion
        public (int ,VisionImage) GetRGBandDepthPreviewImage(EnRGBDepthAlignOutputType type, VisionImage srcDepth, VisionImage srcColor)
        {
            IntPtr resultImageNativePtr = default;
            int resl = NativeMethods.Camera_GetRGBandDepthPreviewImage(_devicePtr, (int)type, 
                srcDepth.NativeImage(), srcColor.NativeImage(), ref resultImageNativePtr);
            if (resl == 0)
            {
                // Wrapped with true as the second argument, after which the native result is
                // passed to image_delete; null is returned when the status is non-zero.
                VisionImage resultImage = new VisionImage(resultImageNativePtr,true);
                NativeMethods.image_delete(resultImageNativePtr);
                return (resl, resultImage);
            }
            return (resl, null);
        }

        public (int,AEC_ROI_Data) GetAECRoi()
        {
            // Struct conversions here and in the fill-hole, outlier and time-domain getters follow
            // one rule: convert only on status 0, otherwise return null with the code.
            VisionAEC_Roi_Data roi = new VisionAEC_Roi_Data();
            int resl = NativeMethods.Camera_GetAECRoi(_devicePtr, ref roi);
            if(resl == 0)
            {
                return (resl,roi.ToAEC_Roi_Data());
            }
            return (resl, null);
        }

        public int SetAECRoi(AEC_ROI_Data data)
        {
            // Setters of this kind build a native struct from the managed data and pass it to the
            // native call.
            return NativeMethods.Camera_SetAECRoi(_devicePtr,new VisionAEC_Roi_Data(data));
        }

        public (int,FillHoleData) GetFillHole()
        {
            VisionFillHole_Data fillH;
            fillH = new VisionFillHole_Data();
            int resl = NativeMethods.Camera_GetFillHole(_devicePtr, ref fillH);
            if (resl == 0)
            {
                return (resl, fillH.ToFillHoleData());
            }
            return (resl, null);
        }

        public int SetFillHole(FillHoleData data)
        {
            return NativeMethods.Camera_SetFillHole(this._devicePtr, 
                new VisionFillHole_Data(data));
        }

        public (int,RemoveOutlierData) GetRemoveOutlier()
        {
            VisionRemoveOutlier_Data removeO;
            removeO = new VisionRemoveOutlier_Data();
            int resl = NativeMethods.Camera_GetRemoveOutlier(_devicePtr, ref removeO);
            if(resl == 0)
            {
                return (resl, removeO.ToRemoveOutlierData());
            }
            return (resl, null);
        }

        public int SetRemoveOutlier(RemoveOutlierData data)
        {
            return NativeMethods.Camera_SetRemoveOutlier(_devicePtr,
                new VisionRemoveOutlier_Data(data));
        }

        public (int,TimeDFData) GetTimeDomainFilter()
        {
            VisionTimeDF_Data tdf;
            tdf = new VisionTimeDF_Data();
            int resl = NativeMethods.Camera_GetTimeDomainFilter(_devicePtr , ref tdf);
            if (resl == 0)
            {
                return (resl,tdf.ToTimeDFData());
            }
            return (resl, null);
        }

        public int SetTimeDomainFilter(TimeDFData data)
        {
            return NativeMethods.Camera_SetTimeDomainFilter(_devicePtr ,
                new VisionTimeDF_Data(data));
        }

        public Size2i GetImageSize(uint mode)
        {
            VisionSize2i size;
            size = new VisionSize2i();
            // Called without the device handle, so the size depends only on mode.
            NativeMethods.Camera_GetImageSize(mode , ref size);
            return new Size2i(size.Width,size.Height);
        }

        public Size2i GetImageSize_Compent(uint compid)
        {
            VisionSize2i size;
            size = new VisionSize2i();
            NativeMethods.Camera_GetImageSize_Component(_devicePtr, compid , ref size);
            return new Size2i(size.Width, size.Height);
        }

        public float GetFPS()
        {
            // Called without the device handle, unlike the other instance methods.
            return NativeMethods.Camera_GetFPS();
        }

        public int SetPointCloudEnable(bool enable)
        {
            return NativeMethods.Camera_SetPointCloudEnable(_devicePtr, enable);
        }

    }
}
