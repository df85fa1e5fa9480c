/*
 * Wraps one native background-builder object behind a handle that the constructor creates and that
 * Dispose or the finalizer deletes, and every member forwards to a NativeMethods call on that
 * handle. Compute modes cross the native boundary as text, so ModeToString and StringToMode
 * translate in both directions and turn any unknown value into AverageImageMode. Compute and
 * GetBgResult fill an interop result struct, convert it to a managed EvrinexBgResult and then ask
 * the native side to clear the struct. The per-mode tuning properties read an int error code from
 * the native side and throw ComputeModeUnsupportedProperty when it is nonzero.
 */
using System;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public class BgBuilder : IDisposable
    {
        /// <summary>
        /// These texts are what the native side exchanges for modes. ModeToString and StringToMode
        /// must agree on them so that a mode survives the round trip through BgComputeMode.
        /// </summary>
        private const string AverageImageModeText = "AverageImage";
        private const string AutoExtractModeText = "AutoExtract";
        private const string FixedZModeText = "FixedZ";

        public enum ComputeMode
        {
            AverageImageMode,
            AutoExtractMode,
            FixedZMode,

            // 同一模式的其他写法
            AverageImage = AverageImageMode,
            AutoExtract = AutoExtractMode,
            FixedZ = FixedZMode
        };

        /// <summary>
        /// A value outside the three named members, such as (ComputeMode)7, reaches the default
        /// branch and becomes AverageImage instead of throwing.
        /// </summary>
        public static string ModeToString(ComputeMode mode)
        {
            string modeString;
            switch (mode)
            {
                case ComputeMode.AverageImageMode:
                    {
                        modeString = AverageImageModeText;
                        break;
                    }
                case ComputeMode.AutoExtractMode:
                    {
                        modeString = AutoExtractModeText;
                        break;
                    }
                case ComputeMode.FixedZMode:
                    {
                        modeString = FixedZModeText;
                        break;
                    }
                default:
                    {
                        modeString = AverageImageModeText;
                        break;
                    }
            }
            return modeString;
        }

        /// <summary>
        /// The switch matches strings exactly and is case-sensitive, so "fixedz", null or any
        /// unrecognised text gives AverageImageMode and no exception.
        /// </summary>
        public static ComputeMode StringToMode(string modeString)
        {
            ComputeMode mode;
            switch (modeString)
            {
                case AverageImageModeText:
                    {
                        mode = ComputeMode.AverageImageMode;
                        break;
                    }
                case AutoExtractModeText:
                    {
                        mode = ComputeMode.AutoExtractMode;
                        break;
                    }
                case FixedZModeText:
                    {
                        mode = ComputeMode.FixedZMode;
                        break;
                    }
                default:
                    {
                        mode = ComputeMode.AverageImageMode;
                        break;
                    }
            }
            return mode;
        }

        /// <summary>
        /// The native handle is set once in the constructor and passed to every native call, and
        /// its lifetime ends in Dispose(bool).
        /// </summary>
        private readonly IntPtr _ptr;

        /// <summary>
        /// The mode reaches the native constructor as text, so FixedZMode is passed as FixedZ.
        /// </summary>
        public BgBuilder(ComputeMode mode)
        {
            string modeString = ModeToString(mode);
            _ptr = NativeMethods.BgBuilder_new(modeString);
        }
        /// <summary>
        /// A nonzero errorCode in the PcvlError filled by the native call becomes a VisionException
        /// that carries that error.
        /// </summary>
        public void LoadBg()
        {
            PcvlError error = new();
            NativeMethods.BgBuidler_loadBg(_ptr, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
        }
        /// <summary>
        /// Order matters here: the interop struct is converted first and cleared second, so the
        /// native clear never runs before ToEvrinexBgResult has read the struct.
        /// </summary>
        public EvrinexBgResult GetBgResult()
        {
            VisionBgResult evrinexBgResult = new VisionBgResult();
            NativeMethods.BgBuilder_getBgResult(_ptr, ref evrinexBgResult);
            EvrinexBgResult result = evrinexBgResult.ToEvrinexBgResult();
            NativeMethods.BgBuilder_clearBgResult(ref evrinexBgResult);
            return result;
        }
        public void ResetBg()
        {
            NativeMethods.BgBuilder_resetBg(_ptr);
        }
        public bool IsValidBg()
        {
            return NativeMethods.BgBuilder_isValidBg(_ptr);
        }
        /// <summary>
        /// This takes one depth and colour image pair. A nonzero error code throws before the
        /// validity flag is checked. When the flag is false, result is set to null, false is
        /// returned and the struct is not passed to BgBuilder_clearBgResult.
        /// </summary>
        public bool Compute(VisionImage depthImage, VisionImage colorImage, out EvrinexBgResult result)
        {
            VisionBgResult evrinexBgResult = new VisionBgResult();
            PcvlError error = new PcvlError();
            // Both images are passed through NativeImage(), and the returned flag decides whether
            // a result is converted at all.
            bool isValidBg = NativeMethods.BgBuilder_compute(_ptr, depthImage.NativeImage(), colorImage.NativeImage(), ref evrinexBgResult, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            if (!isValidBg)
            {
                result = null;
                return false;
            }
            // This keeps the same convert-then-clear order as GetBgResult.
            result = evrinexBgResult.ToEvrinexBgResult();
            NativeMethods.BgBuilder_clearBgResult(ref evrinexBgResult);
            return true;
        }

        /// <summary>
        /// The file names are read-only and come from the native object on every access, and
        /// nothing is cached on this side.
        /// </summary>
        public string BgPlaneFileName
        {
            get
            {
                return NativeMethods.BgBuilder_bgPlaneFileName(_ptr);
            }
        }
        public string BgDepthFileName
        {
            get
            {
                return NativeMethods.BgBuilder_bgDepthFileName(_ptr);
            }
        }
        public string BgColorFileName
        {
            get
            {
                return NativeMethods.BgBuilder_bgColorFileName(_ptr);
            }
        }
        /// <summary>
        /// The setter sends ModeToString(value) and the getter parses the native text with
        /// StringToMode. Native mode text that this class does not know therefore reads back as
        /// AverageImageMode.
        /// </summary>
        public ComputeMode BgComputeMode
        {
            get => StringToMode(NativeMethods.BgBuilder_getMode(_ptr));
            set
            {
                NativeMethods.BgBuilder_setMode(_ptr, ModeToString(value));
            }
        }
        /// <summary>
        /// Dir and NameSuffix pass strings through unchanged in both directions, with no validation
        /// here.
        /// </summary>
        public string Dir
        {
            get
            {
                return NativeMethods.BgBuilder_getDir(_ptr);
            }
            set
            {
                NativeMethods.BgBuilder_setDir(_ptr, value);
            }
        }
        public string NameSuffix
        {
            get
            {
                return NativeMethods.BgBuilder_getNameSuffix(_ptr);
            }
            set
            {
                NativeMethods.BgBuilder_setNameSuffix(_ptr, value);
            }
        }
        /// <summary>
        /// EnableDepth, EnableColor and SaveRenderedDepth forward booleans without any error code,
        /// unlike the per-mode properties below.
        /// </summary>
        public bool EnableDepth
        {
            get
            {
                return NativeMethods.BgBuilder_getEnableDepth(_ptr);
            }
            set
            {
                NativeMethods.BgBuilder_setEnableDepth(_ptr, value);
            }
        }
        public bool EnableColor
        {
            get
            {
                return NativeMethods.BgBuilder_getEnableColor(_ptr);
            }
            set
            {
                NativeMethods.BgBuilder_setEnableColor(_ptr, value);
            }
        }
        public bool SaveRenderedDepth
        {
            get
            {
                return NativeMethods.BgBuilder_getSaveRenderedDepth(_ptr);
            }
            set
            {
                NativeMethods.BgBuilder_setSaveRenderedDepth(_ptr, value);
            }
        }
        /// <summary>
        /// Every per-mode property follows one pattern. error starts at 0, the native call may set
        /// it, and any nonzero value throws ComputeModeUnsupportedProperty, which drops the
        /// specific code. The AverageImage_ prefix groups this setting with AverageImageMode.
        /// </summary>
        public int AverageImage_BgCount
        {
            get
            {
                int error = 0;
                // The value is returned only when error is still 0, and otherwise it is discarded
                // by the throw.
                int value = NativeMethods.BgBuilder_getAverageImage_BgCount(_ptr, ref error);
                if(error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value;
            }
            set
            {
                int error = 0;
                NativeMethods.BgBuilder_setAverageImage_BgCount(_ptr, value, ref error);
                if(error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }

        public Rect2i AverageImage_DepthRoi
        {
            get
            {
                int error = 0;
                // The rectangle arrives as a VisionRect2i and is converted with ToRect2i only
                // after the error check, so a failed read never returns the struct's contents.
                VisionRect2i value = new VisionRect2i();
                NativeMethods.BgBuilder_getAverageImage_DepthRoi(_ptr, ref value, ref error);
                if(error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value.ToRect2i();
            }
            set
            {
                int error = 0;
                // The managed Rect2i is wrapped in the interop struct before the native call, and
                // the error check comes afterwards, so a throw here follows the native attempt.
                VisionRect2i value_wrapper = new VisionRect2i(value);
                NativeMethods.BgBuilder_setAverageImage_DepthRoi(_ptr, value_wrapper, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }

        public int AutoExtract_BgCount
        {
            get
            {
                int error = 0;
                int value = NativeMethods.BgBuilder_getAutoExtract_BgCount(_ptr, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value;
            }
            set
            {
                int error = 0;
                NativeMethods.BgBuilder_setAutoExtract_BgCount(_ptr, value, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }
        /// <summary>
        /// The anchor uses the same wrap-and-check pattern as the ROI, but with VisionPoint2i and
        /// ToPoint2i.
        /// </summary>
        public Point2i AutoExtract_Anchor
        {
            get
            {
                int error = 0;
                VisionPoint2i value = new VisionPoint2i();
                NativeMethods.BgBuilder_getAutoExtract_Anchor(_ptr, ref value, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value.ToPoint2i();
            }
            set
            {
                int error = 0;
                VisionPoint2i value_wrapper = new VisionPoint2i(value);
                NativeMethods.BgBuilder_setAutoExtract_Anchor(_ptr, value_wrapper, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }
        public float AutoExtract_DistDiff
        {
            get
            {
                int error = 0;
                float value = NativeMethods.BgBuilder_getAutoExtract_DistDiff(_ptr, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value;
            }
            set
            {
                int error = 0;
                NativeMethods.BgBuilder_setAutoExtract_DistDiff(_ptr, value, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }
        public float AutoExtract_MseDiff
        {
            get
            {
                int error = 0;
                float value = NativeMethods.BgBuilder_getAutoExtract_MseDiff(_ptr, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value;
            }
            set
            {
                int error = 0;
                NativeMethods.BgBuilder_setAutoExtract_MseDiff(_ptr, value, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }
        /// <summary>
        /// The floats go through without range checks on this side, so a ratio such as 1.5 reaches
        /// the native call unchanged.
        /// </summary>
        public float AutoExtract_ValidAreaRatio
        {
            get
            {
                int error = 0;
                float value = NativeMethods.BgBuilder_getAutoExtract_ValidAreaRatio(_ptr, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value;
            }
            set
            {
                int error = 0;
                NativeMethods.BgBuilder_setAutoExtract_ValidAreaRatio(_ptr, value, ref error);
                if (error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }

        /// <summary>
        /// This is the only tuning value for FixedZMode, and it follows the same error-code pattern
        /// as the other per-mode properties.
        /// </summary>
        public float FixedZ_Z
        {
            get
            {
                int error = 0;
                float value = NativeMethods.BgBuilder_getFixedZ_Z(_ptr, ref error);
                if(error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
                return value;
            }
            set
            {
                int error = 0;
                NativeMethods.BgBuilder_setFixedZ_Z(_ptr, value, ref error);
                if(error != 0)
                {
                    throw new ComputeModeUnsupportedProperty();
                }
            }
        }

        #region  IDisposable Support
        /// <summary>
        /// This flag stops a second native delete when Dispose is called more than once or when
        /// finalization follows Dispose.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The disposing flag is not consulted, so both the Dispose and finalizer paths delete the
        /// native handle, which is the only resource held.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // 释放非托管对象
                NativeMethods.BgBuilder_delete(_ptr);
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer deletes the native object when Dispose was never called.
        /// </summary>
        ~BgBuilder()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose this stops the finalizer from running Dispose(false)
            // later, and disposedValue would also block a second delete.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Every per-mode property throws this on a nonzero native code, and it carries no message
        /// and no code.
        /// </summary>
        public class ComputeModeUnsupportedProperty : Exception
        {
            public ComputeModeUnsupportedProperty() { }
        }
    }
}
