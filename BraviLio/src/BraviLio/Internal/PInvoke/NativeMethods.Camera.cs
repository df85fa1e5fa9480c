/*
 * Declares the BasaltExtern entry points for device discovery, network settings, opening and
 * closing a camera, reading and writing features and driving capture, all using the Cdecl
 * convention. camera_new1 takes no arguments and returns an nint, and most functions take such an
 * nint as devicePtr; refreshDevices, Camera_GetFPS, Camera_GetImageSize, SetCallback and the
 * DeviceIPSettings functions take no device at all. Most calls return an int that is separate from
 * any value they read, since reads come back through ref parameters. Generic feature access is
 * addressed by a component id and a feature id.
 */
using System.Runtime.InteropServices;
using BraviLio.Core;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_ConfigureComponent(nint devicePtr, ref VisionDeviceConfigureInfo configInfo);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_GetAECRoi(nint devicePtr, ref VisionAEC_Roi_Data roi);

        /// <summary>
        /// arr is a bare address and the signature carries no length, so the size of the buffer
        /// behind it has to be agreed with native code by other means; Camera_setByteArray has the
        /// same shape.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_getByteArray(nint devicePtr, uint compid, uint featid, nint arr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Camera_GetColorISPEnabled(nint devicePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_GetFillHole(nint devicePtr, ref VisionFillHole_Data fillH);

        /// <summary>
        /// Takes no device pointer, so the value it returns is not tied to any handle passed in by
        /// this call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float Camera_GetFPS();

        /// <summary>
        /// hDREnabled is a ref bool marshaled as one byte, and the two parameters come back as
        /// bytes, so the values read here lie in 0 to 255, while Camera_SetHDR and
        /// Camera_SetHDRParams send the same parameters as uint.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_GetHDR(nint devicePtr, uint compid, [MarshalAs(UnmanagedType.I1)] ref bool hDREnabled, ref byte hDRP0, ref byte hDRP1);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Camera_GetImageSize(uint mode, ref VisionSize2i size);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Camera_GetImageSize_Component(nint devicePtr, uint compid, ref VisionSize2i size);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_GetRemoveOutlier(nint devicePtr, ref VisionRemoveOutlier_Data removeO);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_GetRGBandDepthPreviewImage(nint devicePtr, int type, nint image, nint image2, ref nint resultImageNativePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_GetTimeDomainFilter(nint devicePtr, ref VisionTimeDF_Data tdf);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Camera_GetUndistortEnabled(nint devicePtr);

        /// <summary>
        /// The answer comes back through presented, a one-byte ref bool, while the int return is a
        /// separate value; Camera_HasTrigger and Device_GetComponentEnable follow the same pattern.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_HasComponent(nint devicePtr, uint compid, [MarshalAs(UnmanagedType.I1)] ref bool presented);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_HasTrigger(nint devicePtr, [MarshalAs(UnmanagedType.I1)] ref bool supported);

        /// <summary>
        /// Entry point lookup is case-sensitive, so the lowercase camera_new1 has to match the
        /// exported symbol exactly as written, unlike the Camera_ prefix used elsewhere.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint camera_new1();

        /// <summary>
        /// lifeCycleMode crosses as a temporary ANSI copy. featureNumsAry is an int array, which is
        /// blittable and pinned for the call, so counts native code writes into it are visible to
        /// the caller afterwards; DumpAllFeatures passes its array the same way.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_RefreshFeaturesStatus(nint devicePtr, [MarshalAs(UnmanagedType.LPStr)] string lifeCycleMode, nint vectorOfFeatureInfo, int[] featureNumsAry);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetAECRoi(nint devicePtr, VisionAEC_Roi_Data data);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_setByteArray(nint devicePtr, uint compid, uint featid, nint arr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetColorISPEnabled(nint devicePtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetFillHole(nint devicePtr, VisionFillHole_Data data);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetHDR(nint devicePtr, uint compid, [MarshalAs(UnmanagedType.I1)] bool enabled, uint p0, uint p1);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetHDRParams(nint devicePtr, uint compid, uint p0, uint p1);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetPointCloudEnable(nint devicePtr, [MarshalAs(UnmanagedType.I1)] bool enable);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetRemoveOutlier(nint devicePtr, VisionRemoveOutlier_Data data);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetTimeDomainFilter(nint devicePtr, VisionTimeDF_Data data);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Camera_SetUndistortEnabled(nint devicePtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int close(nint devicePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int configureFrameBuffers(nint devicePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Device_GetComponentEnable(nint devicePtr, uint compid, [MarshalAs(UnmanagedType.I1)] ref bool enable);

        /// <summary>
        /// Takes five ANSI strings and a one-byte flag but no device handle; a null string arrives
        /// at native code as a null pointer.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DeviceIPSettings_ForceDeviceIP([MarshalAs(UnmanagedType.LPStr)] string id, [MarshalAs(UnmanagedType.LPStr)] string mac, [MarshalAs(UnmanagedType.LPStr)] string newIP, [MarshalAs(UnmanagedType.LPStr)] string newNetmask, [MarshalAs(UnmanagedType.LPStr)] string newGateway, [MarshalAs(UnmanagedType.I1)] bool isDynamic);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DeviceIPSettings_GetNetInterfaceList(nint interfaceInfoVec);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DumpAllFeatures(nint devicePtr, nint allFeaturesVec, int[] featureNumsAry);

        /// <summary>
        /// Returns void while getEnum, getFloat and getInt return int, so this call has no return
        /// value to signal failure, and flag keeps whatever the caller passed in if native code
        /// does not write it.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getBool(nint devicePtr, uint compid, uint featid, [MarshalAs(UnmanagedType.I1)] ref bool flag);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getComponentFeatureEnable(nint devicePtr, uint compid, uint featureid, [MarshalAs(UnmanagedType.I1)] ref bool enable);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getEnum(nint devicePtr, uint compid, uint featid, ref uint outInt);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getFloat(nint devicePtr, uint compid, uint featid, ref float outValue);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getInt(nint devicePtr, uint compid, uint featid, ref int value);

        /// <summary>
        /// compid is an int here, while the other functions that take a component id use uint.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getResolutions(nint devicePtr, int compid, nint resultsVec);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetTriggerMode(nint devicePtr, ref int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int openCamera(nint devicePtr, [MarshalAs(UnmanagedType.LPStr)] string id, ref VisionDeviceBaseInfo baseInfo);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void refreshDevices(nint deviceBaseInfoVecs, [MarshalAs(UnmanagedType.I1)] bool tryOpenCamera);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int sendSoftTrigger(nint devicePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int setBool(nint devicePtr, uint compid, uint featid, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// The marshaler hands native code a function pointer tied to this delegate instance, which
        /// stays valid only while the delegate is reachable, so the managed side must hold a
        /// reference to it for as long as native code may invoke it.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetCallback(CameraDelegates.CameraEventCallback callback);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int setEnum(nint devicePtr, uint compid, uint featid, uint value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int setFloat(nint devicePtr, uint compid, uint featid, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int setInt(nint devicePtr, uint compid, uint featid, int value);

        /// <summary>
        /// Like GetTriggerMode, this takes the value by ref, so native code may write back into the
        /// caller's variable even during a set.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetTriggerMode(nint devicePtr, ref int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int startCapture(nint devicePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int stopCapture(nint devicePtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int switchComponentsEnable(nint devicePtr, uint compid, [MarshalAs(UnmanagedType.I1)] bool enable);
    }
}
