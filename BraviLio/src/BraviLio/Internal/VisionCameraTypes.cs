/*
 * Camera interop records: the perspective camera info attached to an image, the 3D camera device
 * records (interface, base info, configuration, feature), and the four depth-filter settings.
 * Strings are fixed-size char arrays inside the records (ByValTStr), so native code writes them in
 * place and nothing needs freeing. Bools are one byte. The C mirror of every layout is
 * stubs/BasaltExtern/src/types.h.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  /// <summary>
  /// Perspective camera info held by a native image: camera ID, timestamp, intrinsics, the size
  /// the intrinsics refer to, and the 4x4 extrinsic.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPerspectiveCameraInfo
  {
    public long timestamp;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string cameraID;
    public VisionIntrinsicsDouble intrinsic;
    public int intrinsicWidth;
    public int intrinsicHeight;
    public VisionExtrinsic extrinsic;

    public VisionPerspectiveCameraInfo()
    {
      timestamp = 0;
      cameraID = string.Empty;
      intrinsic = new VisionIntrinsicsDouble();
      intrinsicWidth = 0;
      intrinsicHeight = 0;
      extrinsic = new VisionExtrinsic();
    }

    public Core.PerspectiveCameraInfo ToPerspectiveCameraInfo()
    {
      return new Core.PerspectiveCameraInfo
      {
        Timestamp = timestamp,
        CameraID = cameraID,
        perspectiveIntrinsic = intrinsic.ToIntrinsicsDouble(),
        extrinsic = extrinsic.ToExtrinsics()
      };
    }
  }

  /// <summary>
  /// Network data of an interface or device.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionDeviceNetInfo
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string mac;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string ip;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string netmask;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string gateway;
  }

  /// <summary>
  /// Host interface a device is reached through; type 4 is a network interface.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionDeviceInterfaceInfo
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string name;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string id;
    public int type;
    public VisionDeviceNetInfo netInfo;
  }

  /// <summary>
  /// Base information of one device, filled by refreshDevices and openCamera. TriggerMode is
  /// written by the caller before openCamera and read back afterwards.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionDeviceBaseInfo
  {
    public VisionDeviceInterfaceInfo iface;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string id;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string vendorName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string modelName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string firmwareVersion;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string buildHash;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string configVersion;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
    public string reserved;
    public int TriggerMode;
    [MarshalAs(UnmanagedType.U1)]
    public bool TriggerVisible;

    public VisionDeviceBaseInfo()
    {
      iface = new VisionDeviceInterfaceInfo();
      id = string.Empty;
      vendorName = string.Empty;
      modelName = string.Empty;
      firmwareVersion = string.Empty;
      buildHash = string.Empty;
      configVersion = string.Empty;
      reserved = string.Empty;
      TriggerMode = 0;
      TriggerVisible = false;
    }
  }

  /// <summary>
  /// Component configuration passed to Camera_ConfigureComponent; native code writes the image
  /// modes it actually chose back into depthImageMode and colorImageMode.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionDeviceConfigureInfo
  {
    [MarshalAs(UnmanagedType.U1)]
    public bool depthEnable;
    [MarshalAs(UnmanagedType.U1)]
    public bool colorEnable;
    [MarshalAs(UnmanagedType.U1)]
    public bool irLeftEnable;
    [MarshalAs(UnmanagedType.U1)]
    public bool irRightEnable;
    [MarshalAs(UnmanagedType.U1)]
    public bool PointCloudEnable;
    [MarshalAs(UnmanagedType.U1)]
    public bool laserAutoCtrl;
    public int triggerMode;
    public uint depthImageMode;
    public uint colorImageMode;
    public int depthPower;
  }

  /// <summary>
  /// One option of an enumeration feature.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionEnumEntry
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string description;
    public uint value;
  }

  /// <summary>
  /// One device feature as DumpAllFeatures and Camera_RefreshFeaturesStatus report it. An
  /// enumeration feature lists its options inline (enumCount of at most MaxEnumEntries).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionDeviceFeatureInfo
  {
    public const int MaxEnumEntries = 32;

    [MarshalAs(UnmanagedType.U1)]
    public bool isValid;
    public byte accessMode;
    [MarshalAs(UnmanagedType.U1)]
    public bool writableAtRun;
    public uint componentID;
    public uint featureID;
    public uint bindComponentID;
    public uint bindFeatureID;
    public int featureType;
    public float min;
    public float max;
    public float step;
    public float def;
    public float curvalue;
    public uint curUInt;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string name;
    public int enumCount;
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = MaxEnumEntries)]
    public VisionEnumEntry[] enumEntries;

    /// <summary>
    /// Full copy, including the enumeration options.
    /// </summary>
    public Core.FeatureInfo ToFeatureInfo()
    {
      var result = ToFeatureInfo_least();
      result.AccessMode = accessMode;
      result.BindComponentID = bindComponentID;
      result.BindFeatureID = bindFeatureID;
      result.Min = min;
      result.Max = max;
      result.Step = step;
      result.Def = def;
      result.Name = name ?? string.Empty;
      if (enumEntries != null)
      {
        for (int i = 0; i < enumCount && i < enumEntries.Length; ++i)
          result.Enum_entry.Add(new Core.EnumEntry(enumEntries[i].description ?? string.Empty, enumEntries[i].value));
      }
      return result;
    }

    /// <summary>
    /// Only what a status refresh changes: validity, writability, identity, type and current value.
    /// </summary>
    public Core.FeatureInfo ToFeatureInfo_least()
    {
      return new Core.FeatureInfo
      {
        IsValid = isValid,
        WritableAtRun = writableAtRun,
        ComponentID = componentID,
        FeatureID = featureID,
        FeatureType = featureType,
        Curvalue = curvalue,
        CurUInt = curUInt
      };
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionAEC_Roi_Data
  {
    [MarshalAs(UnmanagedType.U1)]
    public bool enable;
    public uint x;
    public uint y;
    public uint w;
    public uint h;

    public VisionAEC_Roi_Data()
    {
      enable = false;
      x = 0;
      y = 0;
      w = 0;
      h = 0;
    }

    public VisionAEC_Roi_Data(Core.AEC_ROI_Data p)
    {
      enable = p.Enable;
      x = p.X;
      y = p.Y;
      w = p.W;
      h = p.H;
    }

    public Core.AEC_ROI_Data ToAEC_Roi_Data()
    {
      return new Core.AEC_ROI_Data(enable, x, y, w, h);
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionFillHole_Data
  {
    [MarshalAs(UnmanagedType.U1)]
    public bool enabled;
    public int kSize;
    public int hSize;

    public VisionFillHole_Data()
    {
      enabled = false;
      kSize = 0;
      hSize = 0;
    }

    public VisionFillHole_Data(Core.FillHoleData p)
    {
      enabled = p.Enabled;
      kSize = p.KSize;
      hSize = p.HSize;
    }

    public Core.FillHoleData ToFillHoleData()
    {
      return new Core.FillHoleData(enabled, kSize, hSize);
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionRemoveOutlier_Data
  {
    [MarshalAs(UnmanagedType.U1)]
    public bool enabled;
    public int spkSize;

    public VisionRemoveOutlier_Data()
    {
      enabled = false;
      spkSize = 0;
    }

    public VisionRemoveOutlier_Data(Core.RemoveOutlierData p)
    {
      enabled = p.Enabled;
      spkSize = p.SpkSize;
    }

    public Core.RemoveOutlierData ToRemoveOutlierData()
    {
      return new Core.RemoveOutlierData(enabled, spkSize);
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionTimeDF_Data
  {
    [MarshalAs(UnmanagedType.U1)]
    public bool enabled;
    public int frameCount;

    public VisionTimeDF_Data()
    {
      enabled = false;
      frameCount = 0;
    }

    public VisionTimeDF_Data(Core.TimeDFData p)
    {
      enabled = p.Enabled;
      frameCount = p.FrameCount;
    }

    public Core.TimeDFData ToTimeDFData()
    {
      return new Core.TimeDFData(enabled, frameCount);
    }
  }
}
