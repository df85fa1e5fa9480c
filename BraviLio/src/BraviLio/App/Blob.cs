/*
 * Owns one native blob-analysis object through the handle _ptr and exposes its settings as
 * properties, each forwarding to a native get or set call. The segmentation mode is stored
 * natively as a string. Every mode-specific property first reads SegMode and throws
 * ThresholdModeTypeError unless that string matches its own mode key, so the mode must be chosen
 * before those parameters are touched. Compute packs the source image, the requested output ids
 * and optional filter ranges into native vectors, then runs the analysis. It then copies out the
 * label and color images and converts the native results into BlobResult lists. Dispose, or the
 * finalizer, deletes the native handle at most once.
 */
using System;
using System.Collections.Generic;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    /// <summary>
    /// Holds the native handle plus a reusable int vector for reading Morphs. Both are created in
    /// the constructor, and both are released in Dispose(bool).
    /// </summary>
    public class Blob : IDisposable
    {
        /// <summary>
        /// Created by BlobAnalysis_New1 and deleted by Dispose(bool). Every instance property and
        /// Compute pass it to the native side.
        /// </summary>
        private IntPtr _ptr;
        /// <summary>
        /// Buffer that the Morphs getter asks the native side to fill, so each read overwrites its
        /// contents before they are copied into a new List.
        /// </summary>
        private VectorOfInt32 _morphsVec;
        /// <summary>
        /// Member order matches the string key constants below. ModeToString and StringToMode
        /// translate between the two forms, and only the string form ever reaches native code.
        /// </summary>
        public enum ThresholdMode
        {
            HARD_THRESHOLD_MODE,
            SOFT_THRESHOLD_MODE,
            RELATIVE_HARD_THRESHOLD_MODE,
            HARD_DYNAMIC_THRESHOLD_MODE,
            RELATIVE_SOFT_THRESHOLD_MODE,
            PIXEL_MAPPING_THRESHOLD_MODE,
            SUBTRACT_IMAGE_THRESHOLD_MODE,

            // 同一模式的其他写法
            FIXED_HARD = HARD_THRESHOLD_MODE, Hard = HARD_THRESHOLD_MODE,
            FIXED_SOFT = SOFT_THRESHOLD_MODE, Soft = SOFT_THRESHOLD_MODE,
            ADAPTIVE_HARD = RELATIVE_HARD_THRESHOLD_MODE, RelativeHard = RELATIVE_HARD_THRESHOLD_MODE,
            HARD_DYNAMIC = HARD_DYNAMIC_THRESHOLD_MODE, HardDynamic = HARD_DYNAMIC_THRESHOLD_MODE,
            ADAPTIVE_SOFT = RELATIVE_SOFT_THRESHOLD_MODE, RelativeSoft = RELATIVE_SOFT_THRESHOLD_MODE,
            VALUE_MAPPING = PIXEL_MAPPING_THRESHOLD_MODE, PixelMapping = PIXEL_MAPPING_THRESHOLD_MODE,
            SUBSTRACT_IMAGE = SUBTRACT_IMAGE_THRESHOLD_MODE, SubtractImage = SUBTRACT_IMAGE_THRESHOLD_MODE
        }
        /// <summary>
        /// Thrown by both the getter and the setter of every mode-specific property when the
        /// current SegMode string differs from that property's key.
        /// </summary>
        public class ThresholdModeTypeError : Exception { } 
        /// <summary>
        /// Thrown by Compute when ReadLabelsMat or ReadColorsMat is on but the native call left the
        /// matching image handle at zero.
        /// </summary>
        public class ImageCreateError : Exception { }

        // Mode key
        private const string HARD_THRESHOLD_MODE = "HardThresholding";
        /// <summary>
        /// Mode-specific properties compare these keys with SegMode using string !=, which is
        /// ordinal and case-sensitive, so the native side must report exactly these spellings for
        /// any parameter to be accessible.
        /// </summary>
        private const string SOFT_THRESHOLD_MODE = "SoftThresholding";
        private const string RELATIVE_HARD_THRESHOLD_MODE = "RelativeHardThresholding";
        private const string HARD_DYNAMIC_THRESHOLD_MODE = "HardDynamicThresholding";
        private const string RELATIVE_SOFT_THRESHOLD_MODE = "RelativeSoftThresholding";
        private const string PIXEL_MAPPING_THRESHOLD_MODE = "PixelMappingThresholding";
        private const string SUBTRACT_IMAGE_THRESHOLD_MODE = "SubtractImageThresholding";


        #region 生命周期
        /// <summary>
        /// The native object starts in the given mode. Later property guards compare against the
        /// string the native side reports through SegMode, not against this enum.
        /// </summary>
        public Blob(ThresholdMode mode)
        {
            // An undefined enum value falls through to HardThresholding here. For example,
            // (ThresholdMode)99 produces a hard-threshold object rather than an error.
            string modeString = ModeToString(mode);
            _ptr = NativeMethods.BlobAnalysis_New1(modeString);
            // Allocated once and reused by every Morphs read for the life of the instance.
            _morphsVec = new VectorOfInt32();
        }

        /// <summary>
        /// Static, so it works without a native handle. Any value outside the seven defined
        /// members, such as a cast integer, maps to HardThresholding instead of throwing.
        /// </summary>
        public static string ModeToString (ThresholdMode mode)
        {
            string ModeString = mode switch
            {
                ThresholdMode.HARD_THRESHOLD_MODE => HARD_THRESHOLD_MODE,
                ThresholdMode.SOFT_THRESHOLD_MODE => SOFT_THRESHOLD_MODE,
                ThresholdMode.RELATIVE_HARD_THRESHOLD_MODE => RELATIVE_HARD_THRESHOLD_MODE,
                ThresholdMode.HARD_DYNAMIC_THRESHOLD_MODE => HARD_DYNAMIC_THRESHOLD_MODE,
                ThresholdMode.RELATIVE_SOFT_THRESHOLD_MODE => RELATIVE_SOFT_THRESHOLD_MODE,
                ThresholdMode.PIXEL_MAPPING_THRESHOLD_MODE => PIXEL_MAPPING_THRESHOLD_MODE,
                ThresholdMode.SUBTRACT_IMAGE_THRESHOLD_MODE => SUBTRACT_IMAGE_THRESHOLD_MODE,
                _ => HARD_THRESHOLD_MODE, // 默认值
            };
            return ModeString;
        }

        /// <summary>
        /// Inverse of ModeToString with exact, case-sensitive matching. "hardthresholding", an
        /// empty string or null all fall to the discard arm and return HARD_THRESHOLD_MODE.
        /// </summary>
        public static ThresholdMode StringToMode(string modeString)
        {
            ThresholdMode Mode = modeString switch
            {
                HARD_THRESHOLD_MODE => ThresholdMode.HARD_THRESHOLD_MODE,
                SOFT_THRESHOLD_MODE => ThresholdMode.SOFT_THRESHOLD_MODE,
                RELATIVE_HARD_THRESHOLD_MODE => ThresholdMode.RELATIVE_HARD_THRESHOLD_MODE,
                HARD_DYNAMIC_THRESHOLD_MODE => ThresholdMode.HARD_DYNAMIC_THRESHOLD_MODE,
                RELATIVE_SOFT_THRESHOLD_MODE => ThresholdMode.RELATIVE_SOFT_THRESHOLD_MODE,
                PIXEL_MAPPING_THRESHOLD_MODE => ThresholdMode.PIXEL_MAPPING_THRESHOLD_MODE,
                SUBTRACT_IMAGE_THRESHOLD_MODE => ThresholdMode.SUBTRACT_IMAGE_THRESHOLD_MODE,
                _ => ThresholdMode.HARD_THRESHOLD_MODE, // 默认值
            };
            return Mode;
        }

        #endregion 生命周期


        #region FUNC

        /// <summary>
        /// Unguarded raw mode string. Assigning it switches which group of parameter properties
        /// below is usable. Every guarded property calls this getter first, so each guarded access
        /// makes two native calls.
        /// </summary>
        public string SegMode
        {
            get { return NativeMethods.BlobAnalysis_getSegMode(_ptr); }
            set { NativeMethods.BlobAnalysis_setSegMode(_ptr, value); }
        }

        //HardThresholding
        public int HardThreshold
        {
            // Guard pattern shared by all mode-specific properties: the setter checks the mode as
            // well as the getter. Parameters for another mode therefore cannot be staged in
            // advance; assign SegMode first, then that mode's parameters.
            get
            {
                if (SegMode != HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getHardThreshold(_ptr);  
            }
            set
            {
                if (SegMode != HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setHardThreshold(_ptr, value); 
            } 
        }

        /// <summary>
        /// Each threshold mode has its own Polar_* property and native accessor. Which one is
        /// usable depends only on the current SegMode.
        /// </summary>
        public bool Polar_Hard
        {
            get
            {
                if (SegMode != HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_Hard(_ptr);
            }
            set
            {
                if (SegMode != HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_Hard(_ptr, value);
            }
        }

        //SoftThresholding
        public int SoftLowThreshold
        {
            get
            {
                if (SegMode != SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getSoftLowThreshold(_ptr);  
            }
            set
            {
                if (SegMode != SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setSoftLowThreshold(_ptr, value); 
            } 
        }
        /// <summary>
        /// Usable only under SoftThresholding, like SoftLowThreshold. The value passes straight to
        /// native code without any range or ordering check in this wrapper.
        /// </summary>
        public int SoftHighThreshold
        {
            get
            {
                if (SegMode != SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getSoftHighThreshold(_ptr);
            }
            set
            {
                if (SegMode != SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setSoftHighThreshold(_ptr, value);
            }
        }
        public bool Polar_Soft
        {
            get
            {
                if (SegMode != SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_Soft(_ptr);
            }
            set
            {
                if (SegMode != SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_Soft(_ptr, value);
            }
        }

        //RelativeHardThresholding
        public double RelativeHardLowTail
        {
            // The relative modes take double tails and ratios rather than the int thresholds of
            // the hard, soft and mapping modes. They are guarded by RelativeHardThresholding.
            get
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeHardLowTail(_ptr);  
            }
            set
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeHardLowTail(_ptr, value); 
            } 
        }

        public double RelativeHardHighTail
        {
            get
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeHardHighTail(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeHardHighTail(_ptr, value);
            }
        }

        /// <summary>
        /// Third parameter of the relative-hard group; passed to native code unchanged as a double.
        /// </summary>
        public double RelativeHardRatio
        {
            get
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeHardRatio(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeHardRatio(_ptr, value);
            }
        }

        public bool Polar_RelativeHard
        {
            get
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_RelativeHard(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_HARD_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_RelativeHard(_ptr, value);
            }
        }


        //HardDynamicThresholding
        public bool Polar_HardDynamic
        {
            // HardDynamicThresholding exposes only a polarity flag here; it has no threshold
            // values of its own in this wrapper.
            get
            {
                if (SegMode != HARD_DYNAMIC_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_HardDynamic(_ptr);
            }
            set
            {
                if (SegMode != HARD_DYNAMIC_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_HardDynamic(_ptr, value);
            }
        }


        //RelativeSoftThresholding
        public double RelativeSoftLowTail
        {
            // The relative-soft group has four doubles, low and high tails plus low and high
            // ratios, all guarded by RelativeSoftThresholding.
            get
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeSoftLowTail(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeSoftLowTail(_ptr, value);
            }
        }

        public double RelativeSoftHighTail
        {
            get
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeSoftHighTail(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeSoftHighTail(_ptr, value);
            }
        }

        public double RelativeSoftLowRatio
        {
            get
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeSoftLowRatio(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeSoftLowRatio(_ptr, value);
            }
        }

        public double RelativeSoftHighRatio
        {
            get
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getRelativeSoftHighRatio(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setRelativeSoftHighRatio(_ptr, value);
            }
        }

        public bool Polar_RelativeSoft
        {
            get
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_RelativeSoft(_ptr);
            }
            set
            {
                if (SegMode != RELATIVE_SOFT_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_RelativeSoft(_ptr, value);
            }
        }


        //PixelMappingThresholding 
        public int MapLowThreshold
        {
            // Int low and high bounds for PixelMappingThresholding, guarded the same way as the
            // other modes.
            get
            {
                if (SegMode != PIXEL_MAPPING_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getMapLowThreshold(_ptr);  
            }
            set
            {
                if (SegMode != PIXEL_MAPPING_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setMapLowThreshold(_ptr, value); 
            } 
        }

        public int MapHighThreshold
        {
            get
            {
                if (SegMode != PIXEL_MAPPING_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getMapHighThreshold(_ptr);
            }
            set
            {
                if (SegMode != PIXEL_MAPPING_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setMapHighThreshold(_ptr, value);
            }
        }

        public bool Polar_PixelMapping
        {
            get
            {
                if (SegMode != PIXEL_MAPPING_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_PixelMapping(_ptr);
            }
            set
            {
                if (SegMode != PIXEL_MAPPING_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_PixelMapping(_ptr, value);
            }
        }

        //SubtractImageThresholding
        public VisionImage StandardImage
        {
            // The native handle is wrapped with false and not deleted here. Compute, by contrast,
            // wraps with true and then deletes its handles itself.
            get
            {
                if (SegMode != SUBTRACT_IMAGE_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                IntPtr std_ptr = NativeMethods.BlobAnalysis_getStandardImage(_ptr);
                return new VisionImage(std_ptr, false);
            }
            set
            {
                if (SegMode != SUBTRACT_IMAGE_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                // value.NativeImage() is called directly, so assigning null throws
                // NullReferenceException before any native call is made.
                NativeMethods.BlobAnalysis_setStandardImage(_ptr, value.NativeImage());
            }
        }

        public int SubtractThreshold
        {
            get
            {
                if (SegMode != SUBTRACT_IMAGE_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getSubtractThreshold(_ptr);
            }
            set
            {
                if (SegMode != SUBTRACT_IMAGE_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setSubtractThreshold(_ptr, value);
            }
        }

        public bool Polar_SubtractImage
        {
            get
            {
                if (SegMode != SUBTRACT_IMAGE_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                return NativeMethods.BlobAnalysis_getPolar_SubtractImage(_ptr);
            }
            set
            {
                if (SegMode != SUBTRACT_IMAGE_THRESHOLD_MODE) { throw new ThresholdModeTypeError(); }
                NativeMethods.BlobAnalysis_setPolar_SubtractImage(_ptr, value);
            }
        }


        /// <summary>
        /// Unlike the threshold parameters, Shape and all ROI properties have no SegMode guard and
        /// can be set in any mode. What each integer value means is defined natively.
        /// </summary>
        public int Shape
        {
            get{ return NativeMethods.BlobAnalysis_getShape(_ptr); }
            set{ NativeMethods.BlobAnalysis_setShape(_ptr,value); }
        }

        /// <summary>
        /// Each ROI getter fills an interop struct by ref and converts it to the Core type; each
        /// setter converts the other way. The interop structs therefore have to match the native
        /// layout.
        /// </summary>
        public Core.Rect2i RectRoi
        {
            get
            {
                var value = new VisionRect2i();
                NativeMethods.BlobAnalysis_getRectRoi(_ptr, ref value);
                return value.ToRect2i();
            }
            set
            {
                NativeMethods.BlobAnalysis_setRectRoi(_ptr, new VisionRect2i(value));
            }
        }

        public RRect RRectRoi
        {
            get
            {
                VisionRRect value = new VisionRRect();
                NativeMethods.BlobAnalysis_getRRectRoi(_ptr, ref value );
                return value.ToRRect();
            }
            set
            {
                NativeMethods.BlobAnalysis_setRRectRoi(_ptr, new VisionRRect(value));
            }
        }

        /// <summary>
        /// The polygon passes through the VisionPolygonInt interop type in both directions, and the
        /// native getter fills it through ref.
        /// </summary>
        public Core.Polygon2i PolygonRoi
        {
            get
            {
                var value = new VisionPolygonInt();
                NativeMethods.BlobAnalysis_getPolygonRoi(_ptr, ref value);
                return value.ToPolygon2i();
            }
            set
            {
                NativeMethods.BlobAnalysis_setPolygonRoi(_ptr, new VisionPolygonInt(value));
            }
        }

        public Circle2d CircleRoi
        {
            get
            {
                var value = new VisionCircle();
                NativeMethods.BlobAnalysis_getCircleRoi(_ptr, ref value);
                return value.ToCircle2d();
            }
            set
            {
                NativeMethods.BlobAnalysis_setCircleRoi(_ptr, new VisionCircle(value));
            }
        }

        /// <summary>
        /// The two ellipse ROIs are read and written independently through separate native
        /// accessors, but use the same VisionEllipse conversion.
        /// </summary>
        public Ellipse2d EllipseRoi1
        {
            get
            {
                VisionEllipse value = new VisionEllipse();
                NativeMethods.BlobAnalysis_getEllipseRoi1(_ptr, ref value );
                return value.ToEllipse2d();
            }
            set
            {
                NativeMethods.BlobAnalysis_setEllipseRoi1(_ptr, new VisionEllipse(value));
            }
        }

        public Ellipse2d EllipseRoi2
        {
            get
            {
                VisionEllipse value = new VisionEllipse();
                NativeMethods.BlobAnalysis_getEllipseRoi2(_ptr, ref value );
                return value.ToEllipse2d();
            }
            set
            {
                NativeMethods.BlobAnalysis_setEllipseRoi2(_ptr, new VisionEllipse(value));
            }
        }

        /// <summary>
        /// Converted through VisionSize2d in the same way as the ROI properties.
        /// </summary>
        public Size2d Angle2f
        {
            get
            {
                VisionSize2d value = new VisionSize2d();
                NativeMethods.BlobAnalysis_getAngle2f(_ptr, ref value );
                return value.ToSize2d();
            }
            set
            {
                NativeMethods.BlobAnalysis_setAngle2f(_ptr, new VisionSize2d(value));
            }
        }

        /// <summary>
        /// A plain pass-through flag with no mode guard, set separately from the Morphs list.
        /// </summary>
        public bool EnableMorph
        {
            get{ return NativeMethods.BlobAnalysis_getEnableMorph(_ptr); }
            set{ NativeMethods.BlobAnalysis_setEnableMorph(_ptr, value); }
        }

        /// <summary>
        /// The getter copies _morphsVec into a new List, so callers can modify the returned list
        /// without touching native state. Reading twice gives two distinct lists.
        /// </summary>
        public List<int> Morphs
        {
            get
            {
                NativeMethods.BlobAnalysis_getMorphs(_ptr, _morphsVec.RawPtr);
                return new List<int>(_morphsVec.ToArray());
            }
            set
            {
                // Each assignment builds a fresh VectorOfInt32 from the list before handing its
                // raw pointer to native code.
                using VectorOfInt32 vec = new VectorOfInt32(value);
                NativeMethods.BlobAnalysis_setMorphs(_ptr, vec.RawPtr);
            }
        }

        /// <summary>
        /// Compute reads this after the native call. While it is true, a zero label handle makes
        /// Compute throw ImageCreateError.
        /// </summary>
        public bool ReadLabelsMat
        {
            get
            {
                return NativeMethods.BlobAnalysis_getReadLabelsMat(_ptr);
            }
            set
            {
                NativeMethods.BlobAnalysis_setReadLabelsMat(_ptr, value);
            }
        }

        /// <summary>
        /// Same contract as ReadLabelsMat, applied to the color image and colorPtr.
        /// </summary>
        public bool ReadColorsMat
        {
            get
            {
                return NativeMethods.BlobAnalysis_getReadColorsMat(_ptr);
            }
            set
            {
                NativeMethods.BlobAnalysis_setReadColorsMat(_ptr, value);
            }
        }


        #endregion FUNC

        #region Methods

        /// <summary>
        /// Results are appended, not cleared, so reusing allResults or filterResults across calls
        /// accumulates blobs. outputs is sent to native code and also passed to every ToBlobResult
        /// conversion. keys and values are paired by index, so keys[i] takes the range values[i].
        /// </summary>
        public void Compute(VisionImage srcImg, List<int> outputs, List<BlobResult> allResults, ref VisionImage LabelImage, ref VisionImage ColorImage, bool isFilter = false, List<BlobResult> filterResults = null, List<int> keys = null, List<Size2f> values = null)
        {
            // Filled by the native call and checked before any image or result conversion, so
            // nothing is converted after a native failure.
            PcvlError pcvlError = new PcvlError();
            // The using declarations dispose these native vectors when Compute returns, which is
            // after their contents have been copied out with ToArray.
            using var outputVec = new VectorOfInt32(outputs);
            using var vecAll = new VectorOfBlobResult();
            using var vecFilter = new VectorOfBlobResult();
            // new IntPtr() equals IntPtr.Zero. The checks below treat a handle still at zero after
            // the call as "no image produced".
            IntPtr labelPtr = new IntPtr();
            IntPtr colorPtr = new IntPtr();

            if (isFilter)
            {
                if (keys != null && values != null)
                { 
                    // These vectors are scoped to this block, so they are disposed when it ends,
                    // after the native call that reads them.
                    using var filterKeysVec = new VectorOfInt32(keys);
                    // 从 List<Size2f> 转换为 VisionSize2f 列表
                    List<VisionSize2f> visionValuesList = new List<VisionSize2f>();
                    // Converts in index order so each converted range stays aligned with its key
                    // in filterKeysVec.
                    for (int i = 0; i < values.Count; i++)
                    {
                        visionValuesList.Add(new VisionSize2f(values[i]));
                    }
                    using var sizeVec = new VectorOfSize2f(visionValuesList);
                    NativeMethods.BlobAnalysis_compute(_ptr, srcImg.NativeImage(), outputVec.RawPtr, vecAll.RawPtr, ref labelPtr,ref colorPtr, isFilter, vecFilter.RawPtr, filterKeysVec.RawPtr, sizeVec.RawPtr, ref pcvlError);
                }
            }
            else
            {
                // IntPtr.Zero is passed for the filter output, keys and ranges, so vecFilter stays
                // empty on this path.
                NativeMethods.BlobAnalysis_compute(_ptr, srcImg.NativeImage(), outputVec.RawPtr, vecAll.RawPtr, ref labelPtr ,ref colorPtr, isFilter, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref pcvlError);
            }
            // Throws before any output is touched. On error, LabelImage, ColorImage and both
            // result lists keep whatever they held before the call.
            if(pcvlError.errorCode != 0) { throw new VisionException(pcvlError); }
            
            if(ReadLabelsMat)
            {
                if (labelPtr == IntPtr.Zero) { throw new ImageCreateError(); }
                // The handle is deleted right after it is wrapped, so Compute releases every
                // native label image it receives.
                LabelImage = new VisionImage(labelPtr, true);
                NativeMethods.image_delete(labelPtr);
            }

            if (ReadColorsMat)
            {
                if (colorPtr == IntPtr.Zero) { throw new ImageCreateError(); }
                // Same wrap-then-delete sequence as the label image; the ref ColorImage is
                // overwritten only when ReadColorsMat is on.
                ColorImage = new VisionImage(colorPtr, true);
                NativeMethods.image_delete(colorPtr);
            }


            // Copied out of vecAll before the using declaration disposes it at method exit.
            var results = vecAll.ToArray();
            for (int i = 0, len_i = results.Length; i < len_i; ++i)
            {
                allResults.Add(results[i].ToBlobResult(outputs));
            }

            // Filtered results are gathered only when filtering was requested and a list was
            // supplied. A null filterResults simply discards them.
            if (isFilter && (filterResults != null))
            {
                var filters = vecFilter.ToArray();
                for (int i = 0, len_i = filters.Length; i < len_i; ++i)
                {
                    filterResults.Add(filters[i].ToBlobResult(outputs));
                }
            }
        }

        #endregion Methods


        /// <summary>
        /// The disposing flag is not consulted: the native handle is deleted on both the Dispose
        /// and the finalizer path, and disposedValue turns any repeat call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.BlobAnalysis_delete(_ptr);
                _morphsVec.Dispose();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            // Once Dispose has already released the handle, this stops the finalizer from running
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        #region TEST

        /// <summary>
        /// Set right after BlobAnalysis_delete so the handle is never deleted twice.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Runs on the .NET finalizer thread only if Dispose was never called, releasing the native
        /// handle there.
        /// </summary>
        ~Blob()
        {
            Dispose(false);
        }

        /// <summary>
        /// Walks through hard-threshold configuration. Polar_Hard and HardThreshold succeed only
        /// when SegMode is HardThresholding, for example on an instance constructed with
        /// ThresholdMode.HARD_THRESHOLD_MODE; otherwise the first assignment throws
        /// ThresholdModeTypeError.
        /// </summary>
        public void Test()
        {
            VisionImage ref_img = new VisionImage();
            var result = Pcvl_IO.ReadImage(ref_img, "D:\\imgs\\blob\\rice.tif"); 
            var mode =  SegMode;
            Polar_Hard = false;
            HardThreshold = 120;
            EnableMorph = true;
            // Morphs is written and then read back, exercising both the per-assignment vector and
            // the refill of _morphsVec.
            List<int> morphsInt = new List<int> { 15, 2 };
            Morphs = morphsInt;
            var morphs = Morphs;
            List<int> outputs = new List<int>
            {
                1,
                4,
                6,
                7,
                13
            };
            List<int> filterKeys = new List<int>{ 1 };
            List<VisionSize2f> filterValues = new List<VisionSize2f>();
            filterValues.Add(new VisionSize2f(100,3000));
            // Both image flags are enabled so that a Compute call would have to return label and
            // color handles, or else throw ImageCreateError.
            ReadLabelsMat = true;
            ReadColorsMat = true;
            List<BlobResult> allResults = new List<BlobResult>();
            List<BlobResult> filterResults = new List<BlobResult>();

            VisionImage labelImg = new VisionImage();
            VisionImage colorImg = new VisionImage(); 
            Pcvl_IO.WriteImage(labelImg, "Blob_label.png");
            Pcvl_IO.WriteImage(colorImg, "Blob_color.png");
        }
        #endregion TEST
    }
}
