/*
 * Defines serializable data holders for camera settings. FeatureInfo describes one device feature:
 * its component, access rules, numeric range and current value. Small classes hold the AEC ROI and
 * three depth post-filter settings. CameraConfigInfo aggregates all of these, sets defaults in its
 * constructor and restores them in place through each sub-object's Reset. Also defined here are a
 * perspective camera pose record and a callback delegate taking a message id and a serial number.
 */
namespace BraviLio.Core
{
    [Serializable]
    public class FeatureInfo
    {
        /// <summary>
        /// 是否可读
        /// </summary>
        public bool IsValid;
        /// <summary>
        /// 0, featid for read, 1 not,
        /// </summary>
        public byte AccessMode;
        /// <summary>
        /// 是否运行中可设置
        /// </summary>
        public bool WritableAtRun;
        /// <summary>
        /// Feature_ID所属组件。如Component_Color或Component_Depth。
        /// </summary>
        public uint ComponentID;
        /// <summary>
        /// 需要访问的Feature的ID
        /// </summary>
        public uint FeatureID;
        /// <summary>
        /// DepthSpeckleFilter特性由Component_Depth操作后，会有一个HoleFilter的Feature被激活，此时这个Feature还需由Component_Depth操作后才能改变值。
        /// </summary>
        public uint BindComponentID;
        /// <summary>
        /// Pairs with BindComponentID to name the feature that must be set through the bound
        /// component.
        /// </summary>
        public uint BindFeatureID;
        /// <summary>
        /// 0    Component_Unknown
        /// 1    Component_Device
        /// 2    Component_Depth
        /// 3    Component_Color
        /// 4    Component_IR
        /// </summary>
        public int FeatureType;
        /// <summary>
        /// Min, Max, Step and Def describe the numeric range of the feature; the shown code never
        /// fills them.
        /// </summary>
        public float Min;
        public float Max;
        public float Step;
        public float Def;
        /// <summary>
        /// Curvalue不管是多少位特性只能表达32位整数，一般而言，也只有32位一下的特性
        /// </summary>
        public float Curvalue;
        /// <summary>
        /// Kept separately from Curvalue; the convenience constructor leaves it at 0.
        /// </summary>
        public uint CurUInt;
        public string Name = string.Empty;

        /// <summary>
        /// 特性为枚举时可用
        /// </summary>
        public List<EnumEntry> Enum_entry = new List<EnumEntry>();
        /// <summary>
        /// 特性是byte数组形式的不可用 
        /// </summary>
        public List<byte> Array = new List<byte>();

        public FeatureInfo()
        {
        }

        /// <summary>
        /// Marks the feature valid. ComponentID, AccessMode and the range fields stay zero, so the
        /// caller must fill them if they matter.
        /// </summary>
        public FeatureInfo(uint id, string name, int datatype, float value, bool writeAtRun = false)
        {
            this.FeatureID = id;
            this.Name = name;
            this.FeatureType = datatype;
            this.Curvalue = value;
            this.IsValid = true;

            this.WritableAtRun = writeAtRun;
        }
    }

    [Serializable]
    public class AEC_ROI_Data
    {
        public bool Enable;
        public UInt32 X;
        public UInt32 Y;
        public UInt32 W;
        public UInt32 H;
        public AEC_ROI_Data()
        {
            Enable = false;
            X = 0;
            Y = 0;
            W = 0;
            H = 0;
        }
        public AEC_ROI_Data(bool enable, uint x, uint y, uint w, uint h)
        {
            Enable = enable;
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        /// <summary>
        /// Copies the fields into this object instead of replacing it, so other holders of this
        /// reference see the new values.
        /// </summary>
        public void CopyFrom(AEC_ROI_Data src)
        {
            Enable = src.Enable;
            X = src.X;
            Y = src.Y;
            W = src.W;
            H = src.H;
        }

        public void Reset()
        {
            Enable = false;
            X = 0;
            Y = 0;
            W = 0;
            H = 0;
        }
        /// <summary>
        /// True only when both W and H are nonzero, whatever Enable, X or Y hold. For example,
        /// W=640 with H=0 gives false.
        /// </summary>
        public bool isSetted()
        {
            return W!=0 && H!=0;
        }
    }

    [Serializable]
    public class FillHoleData
    {
        public bool Enabled;
        /// <summary>
        /// Reset restores these same defaults (10 and 50), so a change here must also be made
        /// there.
        /// </summary>
        public int KSize = 10;
        public int HSize = 50;
        public FillHoleData() { }
        public FillHoleData(bool enable, int k, int h)
        {
            Enabled = enable;
            KSize = k;
            HSize = h;
        }

        public void Reset()
        {
            Enabled = false;
            KSize = 10;
            HSize = 50;
        }
    }

    [Serializable]
    public class RemoveOutlierData
    {
        public bool Enabled;
        /// <summary>
        /// Reset restores this default of 150.
        /// </summary>
        public int SpkSize = 150;
        public RemoveOutlierData() { }
        public RemoveOutlierData(bool enable, int spk)
        {
            Enabled = enable;
            SpkSize = spk;
        }
        public void Reset()
        {
            Enabled = false;
            SpkSize = 150;
        }
    }

    [Serializable]
    public class TimeDFData
    {
        public bool Enabled;
        /// <summary>
        /// Reset restores this default of 3.
        /// </summary>
        public int FrameCount = 3;
        public TimeDFData() { }
        public TimeDFData(bool enable, int count)
        {
            Enabled = enable;
            FrameCount = count;
        }

        public void Reset()
        {
            Enabled = false;
            FrameCount = 3;
        }
    }


    [Serializable]
    public class CameraConfigInfo
    {
        public string CameraSource { get; set; }
        public string CameraModel { get; set; }
        public string FirmWareVersion { get; set; }
        public string ConfigVersion { get; set; }
        public bool ColorEnable { get; set; }
        public bool DepthEnable { get; set; }
        public bool IRLeftEnable { get; set; }
        public bool IRRightEnable { get; set; }
        public bool PointCloudEnable { get; set; }
        //trigger
        public Camera.En_TRIGGER_MODE TriggerMode { get; set; }
        public Camera.EnTriggerOption TriggerOption { get; set; }

        //feature
        public uint ImageMode_Depth { get; set; }
        public int DepthPower { get; set; }
        public uint ImageMode_Color { get; set; }
        /// <summary>
        /// Nested list of FeatureInfo; the constructor starts it empty.
        /// </summary>
        public List<List<FeatureInfo>> AllFeatureList { get; set; }

        public EnRGBDepthAlignOutputType RGB_Depth_AlignOutputType { get; set; } = EnRGBDepthAlignOutputType.Raw;


        public AEC_ROI_Data AECROI_Data { get; set; }

        public FillHoleData FillHole_Data { get; set; }
        public RemoveOutlierData RemoveOutlier_Data { get; set; }
        public TimeDFData TimeDF_Data { get; set; }

        public CameraConfigInfo()
        {
            CameraSource = string.Empty;
            CameraModel = string.Empty;
            FirmWareVersion = string.Empty;
            ConfigVersion = string.Empty;
            ColorEnable = true;
            DepthEnable = true;
            IRLeftEnable = false;
            IRRightEnable = false;

            TriggerMode = Camera.En_TRIGGER_MODE.TY_TRIGGER_MODE_OFF;
            TriggerOption = Camera.EnTriggerOption.Trigger_None;

            ImageMode_Depth = 0;
            // -1 is the initial value; ImageMode_Depth and ImageMode_Color start at 0.
            DepthPower = -1;
            ImageMode_Color = 0;
            AllFeatureList = new List<List<FeatureInfo>>();

            AECROI_Data = new AEC_ROI_Data();

            FillHole_Data = new FillHoleData();
            RemoveOutlier_Data = new RemoveOutlierData();
            TimeDF_Data = new TimeDFData();
        }

        /// <summary>
        /// Clears only CameraSource; every other setting is kept.
        /// </summary>
        public void Clean()
        {
            CameraSource = string.Empty;
        }

        /// <summary>
        /// Resets the stream switches, alignment type, trigger mode, ROI and filters in place.
        /// Source, model, version, image modes, DepthPower and AllFeatureList keep their values.
        /// </summary>
        public void Reset()
        {
            ColorEnable = true;
            DepthEnable = true;
            IRLeftEnable = false;
            IRRightEnable = false;
            RGB_Depth_AlignOutputType = EnRGBDepthAlignOutputType.Raw;

            TriggerMode = Camera.En_TRIGGER_MODE.TY_TRIGGER_MODE_OFF;

            AECROI_Data.Reset();

            FillHole_Data.Reset();
            RemoveOutlier_Data.Reset();
            TimeDF_Data.Reset();
        }

        public bool IsTrigger_SoftSingle()
        {
            // Both conditions must hold: slave mode alone, or the option alone, returns false.
            return (this.TriggerMode == Camera.En_TRIGGER_MODE.TY_TRIGGER_MODE_SLAVE && this.TriggerOption == Camera.EnTriggerOption.Trigger_SoftSingle);
        }

        public bool IsTrigger_Hardware()
        {
            return (this.TriggerMode == Camera.En_TRIGGER_MODE.TY_TRIGGER_MODE_SLAVE && this.TriggerOption == Camera.EnTriggerOption.Trigger_Hardware);
        }

        public bool IsSameDeviceOrSameType(string sn, string model)
        {
            // This is an OR, so a matching model returns true even when the serial number differs.
            return sn == this.CameraSource || model == this.CameraModel;
        }
    }

    public class PerspectiveCameraInfo
    {
        public long Timestamp { get; set; }
        public string CameraID { get; set; }
        public IntrinsicsDouble perspectiveIntrinsic { get; set; }
        public Extrinsic extrinsic { get; set; }
    }

    public class CameraDelegates
    {
        public delegate void CameraEventCallback(int msgid, string sn);
    }
}
