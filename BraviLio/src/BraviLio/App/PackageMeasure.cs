/*
 * Drives a native package-measuring tool through a handle that the constructor creates and Dispose
 * deletes. Every property get and set goes straight to a matching native function, so all settings
 * live in the native object and none are kept on the managed side. Scalar settings pass through
 * unchanged. Rectangle, vector and background settings travel in interop structs: the getters
 * allocate an empty struct and the native side fills it by reference. compute hands a depth image
 * and a colour image to the native tool and turns its output into a managed PackageMeasureResult
 * before clearing the native result struct. Settings are applied to the native tool before compute
 * runs, and the handle should not be used after Dispose.
 */
using System;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    /// <summary>
    /// Implements IDisposable so that callers can release the native tool at a known point, for
    /// example with a using block, instead of leaving it to the runtime.
    /// </summary>
    public class PackageMeasure : IDisposable
    {
        /// <summary>
        /// Holds the native tool handle. It starts at IntPtr.Zero, is assigned once in the
        /// constructor, and is passed as the first argument of every native call in this class.
        /// </summary>
        private IntPtr _toolPtr = IntPtr.Zero;
        private float maxShrinkedCoef;
        private float basePlaneOffset;
        private int bottomIndent;

        public PackageMeasure()
        {
            // Creates the native tool up front, so any property can be read as soon as
            // construction ends. Reads before any write return whatever values the native tool
            // starts with.
            _toolPtr = NativeMethods.packageMeasure_new1();
        }

        public Core.Rect2i Roi
        {
            get
            {
                // Starts from a zero-filled VisionRect2i and lets getRoi overwrite it through the
                // ref. The result is then converted to the Core.Rect2i type that callers see.
                VisionRect2i rect = new VisionRect2i();
                NativeMethods.getRoi(_toolPtr, ref rect);

                return rect.ToRect2i();
            }
            // Each assignment builds a fresh interop rectangle from the Core value and passes it
            // to setRoi. Nothing is cached here, so a later read goes back to the native tool.
            set => NativeMethods.setRoi(_toolPtr, new VisionRect2i(value));
        }

        /// <summary>
        /// This and the scalar settings below are one-line pass-throughs. A read calls the native
        /// getter every time and a write calls the native setter at once. The change therefore
        /// reaches the native tool before the next compute call.
        /// </summary>
        public bool MaskBlack
        {
            get => NativeMethods.getMaskBlack(_toolPtr);
            set => NativeMethods.setMaskBlack(_toolPtr, value);
        }

        public bool MaskBlackToHighest
        {
            get => NativeMethods.getMaskBlackToHighest(_toolPtr);
            set => NativeMethods.setMaskBlackToHighest(_toolPtr, value);
        }

        public bool OnlySafeAreaOnDepth
        {
            get => NativeMethods.getOnlySafeAreaOnDepth(_toolPtr);
            set => NativeMethods.setOnlySafeAreaOnDepth(_toolPtr, value);
        }

        public bool MeasureTotal
        {
            get => NativeMethods.getMeasureTotal(_toolPtr);
            set => NativeMethods.setMeasureTotal(_toolPtr, value);
        }

        public bool PixelsCutForPlane
        {
            get => NativeMethods.getPixelsCutForPlane(_toolPtr);
            set => NativeMethods.setPixelsCutForPlane(_toolPtr, value);
        }

        public bool NeverBox
        {
            get => NativeMethods.getNeverBox(_toolPtr);
            set => NativeMethods.setNeverBox(_toolPtr, value);
        }

        public bool AlwaysBox
        {
            get => NativeMethods.getAlwaysBox(_toolPtr);
            set => NativeMethods.setAlwaysBox(_toolPtr, value);
        }

        public bool OptimizeBox
        {
            get => NativeMethods.getOptimizeBox(_toolPtr);
            set => NativeMethods.setOptimizeBox(_toolPtr, value);
        }

        /// <summary>
        /// Stays a plain int on the managed side. Which values are accepted is decided by the
        /// native tool, not checked here.
        /// </summary>
        public int BoxCuttingMethod
        {
            get => NativeMethods.getBoxCuttingMethod(_toolPtr);
            set => NativeMethods.setBoxCuttingMethod(_toolPtr, value);
        }

        /// <summary>
        /// Unlike Roi, this vector setting returns the interop struct VisionVec2i itself, not a
        /// Core type. The getter zero-fills it and getBoxCuttingThresh writes the two components by
        /// ref.
        /// </summary>
        public VisionVec2i BoxCuttingThresh
        {
            get
            {
                VisionVec2i v = new VisionVec2i();
                NativeMethods.getBoxCuttingThresh(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setBoxCuttingThresh(_toolPtr, value);
        }

        /// <summary>
        /// Same fill-by-ref pattern as BoxCuttingThresh, but with a float pair in VisionVec2f.
        /// </summary>
        public VisionVec2f BoxCuttingCoef
        {
            get
            {
                VisionVec2f v = new VisionVec2f();
                NativeMethods.getBoxCuttingCoef(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setBoxCuttingCoef(_toolPtr, value);
        }

        /// <summary>
        /// Declared as uint, so the C# type cannot carry a negative value to the native tool.
        /// </summary>
        public uint LeastHeight
        {
            get => NativeMethods.getLeastHeight(_toolPtr);
            set => NativeMethods.setLeastHeight(_toolPtr, value);
        }

        public int MinArea
        {
            get => NativeMethods.getMinArea(_toolPtr);
            set => NativeMethods.setMinArea(_toolPtr, value);
        }

        public float MaxFrontPlaneSd
        {
            get => NativeMethods.getMaxFrontPlaneSd(_toolPtr);
            set => NativeMethods.setMaxFrontPlaneSd(_toolPtr, value);
        }

        public float EdgeCuttingCoef
        {
            get => NativeMethods.getEdgeCuttingCoef(_toolPtr);
            set => NativeMethods.setEdgeCuttingCoef(_toolPtr, value);
        }

        public float MaxShrinkedCoef
        {
            get => NativeMethods.getMaxShrinkedCoef(_toolPtr);
            set => NativeMethods.setMaxShrinkedCoef(_toolPtr, value);
        }

        public float BasePlaneOffset
        {
            get => NativeMethods.getBasePlaneOffset(_toolPtr);
            set => NativeMethods.setBasePlaneOffset(_toolPtr, value);
        }

        /// <summary>
        /// IsThinObj, ThinObjType and ThinThred are separate native settings. This wrapper does not
        /// link them, so setting one does not change the others.
        /// </summary>
        public bool IsThinObj
        {
            get => NativeMethods.getIsThinObj(_toolPtr);
            set => NativeMethods.setIsThinObj(_toolPtr, value);
        }

        public int ThinObjType
        {
            get => NativeMethods.getThinObjType(_toolPtr);
            set => NativeMethods.setThinObjType(_toolPtr, value);
        }

        public int EdgeSensitive
        {
            get => NativeMethods.getEdgeSensitive(_toolPtr);
            set => NativeMethods.setEdgeSensitive(_toolPtr, value);
        }

        public bool IntegeralReal
        {
            get => NativeMethods.getIntegeralReal(_toolPtr);
            set => NativeMethods.setIntegeralReal(_toolPtr, value);
        }

        public int ThinThred
        {
            get => NativeMethods.getThinThred(_toolPtr);
            set => NativeMethods.setThinThred(_toolPtr, value);
        }

        public bool UseRectBounding
        {
            get => NativeMethods.getUseRectBounding(_toolPtr);
            set => NativeMethods.setUseRectBounding(_toolPtr, value);
        }

        public bool MultiObj
        {
            get => NativeMethods.getMultiObj(_toolPtr);
            set => NativeMethods.setMultiObj(_toolPtr, value);
        }

        public bool OnlyAllInSafeArea
        {
            get => NativeMethods.getOnlyAllInSafeArea(_toolPtr);
            set => NativeMethods.setOnlyAllInSafeArea(_toolPtr, value);
        }

        /// <summary>
        /// The two speckle-filter settings are independent integers. Each is forwarded on its own,
        /// with no range check on the managed side.
        /// </summary>
        public int FrontImageSpeckleFilterArea
        {
            get => NativeMethods.getFrontImageSpeckleFilterArea(_toolPtr);
            set => NativeMethods.setFrontImageSpeckleFilterArea(_toolPtr, value);
        }

        public int FrontImageSpeckleFilterDiff
        {
            get => NativeMethods.getFrontImageSpeckleFilterDiff(_toolPtr);
            set => NativeMethods.setFrontImageSpeckleFilterDiff(_toolPtr, value);
        }

        public bool CalcHeadOri
        {
            get => NativeMethods.getCalcHeadOri(_toolPtr);
            set => NativeMethods.setCalcHeadOri(_toolPtr, value);
        }

        public int HeadDivCoef
        {
            get => NativeMethods.getHeadDivCoef(_toolPtr);
            set => NativeMethods.setHeadDivCoef(_toolPtr, value);
        }

        public float HeadReduceCoefW
        {
            get => NativeMethods.getHeadReduceCoefW(_toolPtr);
            set => NativeMethods.setHeadReduceCoefW(_toolPtr, value);
        }

        public float HeadReduceCoefH
        {
            get => NativeMethods.getHeadReduceCoefH(_toolPtr);
            set => NativeMethods.setHeadReduceCoefH(_toolPtr, value);
        }

        public bool ShrinkIrregular
        {
            get => NativeMethods.getShrinkIrregular(_toolPtr);
            set => NativeMethods.setShrinkIrregular(_toolPtr, value);
        }

        public bool UseBgColor
        {
            get => NativeMethods.getUseBgColor(_toolPtr);
            set => NativeMethods.setUseBgColor(_toolPtr, value);
        }

        /// <summary>
        /// Declared as a byte, so the value sent to setBgColorDiff is limited to 0 through 255 by
        /// its type.
        /// </summary>
        public byte BgColorDiff
        {
            get => NativeMethods.getBgColorDiff(_toolPtr);
            set => NativeMethods.setBgColorDiff(_toolPtr, value);
        }

        public bool PrefilterOutOfSafeRect
        {
            get => NativeMethods.getPrefilterOutOfSafeRect(_toolPtr);
            set => NativeMethods.setPrefilterOutOfSafeRect(_toolPtr, value);
        }

        public float SafeRectCoeff
        {
            get => NativeMethods.getSafeRectCoeff(_toolPtr);
            set => NativeMethods.setSafeRectCoeff(_toolPtr, value);
        }

        /// <summary>
        /// The four indent settings, left, right, top and bottom, are each forwarded on their own.
        /// Setting one does not adjust the others.
        /// </summary>
        public int LeftIndent
        {
            get => NativeMethods.getLeftIndent(_toolPtr);
            set => NativeMethods.setLeftIndent(_toolPtr, value);
        }

        public int RightIndent
        {
            get => NativeMethods.getRightIndent(_toolPtr);
            set => NativeMethods.setRightIndent(_toolPtr, value);
        }

        public int TopIndent
        {
            get => NativeMethods.getTopIndent(_toolPtr);
            set => NativeMethods.setTopIndent(_toolPtr, value);
        }

        public int BottomIndent
        {
            get => NativeMethods.getBottomIndent(_toolPtr);
            set => NativeMethods.setBottomIndent(_toolPtr, value);
        }

        /// <summary>
        /// Each on/off flag here is stored apart from its matching numeric setting. For example,
        /// ErodeToSeparateLenMm can be changed while ErodeToSeparate is false, and the wrapper
        /// keeps both values.
        /// </summary>
        public bool ErodeToSeparate
        {
            get => NativeMethods.getErodeToSeparate(_toolPtr);
            set => NativeMethods.setErodeToSeparate(_toolPtr, value);
        }

        public float ErodeToSeparateLenMm
        {
            get => NativeMethods.getErodeToSeparateLenMm(_toolPtr);
            set => NativeMethods.setErodeToSeparateLenMm(_toolPtr, value);
        }

        public bool GradientToSeparate
        {
            get => NativeMethods.getGradientToSeparate(_toolPtr);
            set => NativeMethods.setGradientToSeparate(_toolPtr, value);
        }

        public float GradientToSeparateThresh
        {
            get => NativeMethods.getGradientToSeparateThresh(_toolPtr);
            set => NativeMethods.setGradientToSeparateThresh(_toolPtr, value);
        }

        /// <summary>
        /// RemoveSmallArea and RemoveSmallAreaSize follow the same flag-plus-value split. The
        /// wrapper does not require the flag before the size is set.
        /// </summary>
        public bool RemoveSmallArea
        {
            get => NativeMethods.getRemoveSmallArea(_toolPtr);
            set => NativeMethods.setRemoveSmallArea(_toolPtr, value);
        }

        public float RemoveSmallAreaSize
        {
            get => NativeMethods.getRemoveSmallAreaSize(_toolPtr);
            set => NativeMethods.setRemoveSmallAreaSize(_toolPtr, value);
        }

        public bool RemoveFullyContained
        {
            get => NativeMethods.getRemoveFullyContained(_toolPtr);
            set => NativeMethods.setRemoveFullyContained(_toolPtr, value);
        }

        /// <summary>
        /// Exposed as a raw int, so any enum-like meaning of the values lives only in the native
        /// tool.
        /// </summary>
        public int StrategyOfPick
        {
            get => NativeMethods.getStrategyOfPick(_toolPtr);
            set => NativeMethods.setStrategyOfPick(_toolPtr, value);
        }

        public bool RemoveSmallSafeRectInside
        {
            get => NativeMethods.getRemoveSmallSafeRectInside(_toolPtr);
            set => NativeMethods.setRemoveSmallSafeRectInside(_toolPtr, value);
        }

        public float RemoveSmallSafeRectInsideCoef
        {
            get => NativeMethods.getRemoveSmallSafeRectInsideCoef(_toolPtr);
            set => NativeMethods.setRemoveSmallSafeRectInsideCoef(_toolPtr, value);
        }

        public bool ValidAreaCheck
        {
            get => NativeMethods.getValidAreaCheck(_toolPtr);
            set => NativeMethods.setValidAreaCheck(_toolPtr, value);
        }

        public float ValidInSafe
        {
            get => NativeMethods.getValidInSafe(_toolPtr);
            set => NativeMethods.setValidInSafe(_toolPtr, value);
        }

        public bool RemoveColorOf0Height
        {
            get => NativeMethods.getRemoveColorOf0Height(_toolPtr);
            set => NativeMethods.setRemoveColorOf0Height(_toolPtr, value);
        }

        public bool CutOutOfProjectedSafeRect
        {
            get => NativeMethods.getCutOutOfProjectedSafeRect(_toolPtr);
            set => NativeMethods.setCutOutOfProjectedSafeRect(_toolPtr, value);
        }

        public float SideEffectCoef
        {
            get => NativeMethods.getSideEffectCoef(_toolPtr);
            set => NativeMethods.setSideEffectCoef(_toolPtr, value);
        }

        public float SideEffectBias
        {
            get => NativeMethods.getSideEffectBias(_toolPtr);
            set => NativeMethods.setSideEffectBias(_toolPtr, value);
        }

        public float RemoveGradThresh
        {
            get => NativeMethods.getRemoveGradThresh(_toolPtr);
            set => NativeMethods.setRemoveGradThresh(_toolPtr, value);
        }

        public float RotateFix
        {
            get => NativeMethods.getRotateFix(_toolPtr);
            set => NativeMethods.setRotateFix(_toolPtr, value);
        }

        public float IrregIvolCoef
        {
            get => NativeMethods.getIrregIvolCoef(_toolPtr);
            set => NativeMethods.setIrregIvolCoef(_toolPtr, value);
        }

        /// <summary>
        /// Starts from a zero-filled VisionVec3f, and getIrregFix writes all three components by
        /// ref. The setter sends the struct by value to setIrregFix.
        /// </summary>
        public VisionVec3f IrregFix
        {
            get
            {
                VisionVec3f v = new VisionVec3f();
                NativeMethods.getIrregFix(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setIrregFix(_toolPtr, value);
        }

        /// <summary>
        /// Uses its own native getter and setter, getIrregFix1000 and setIrregFix1000, with the
        /// same fill-by-ref pattern as IrregFix.
        /// </summary>
        public VisionVec3f IrregFix1000
        {
            get
            {
                VisionVec3f v = new VisionVec3f();
                NativeMethods.getIrregFix1000(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setIrregFix1000(_toolPtr, value);
        }

        public VisionVec3f BoxFix
        {
            get
            {
                VisionVec3f v = new VisionVec3f();
                NativeMethods.getBoxFix(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setBoxFix(_toolPtr, value);
        }

        /// <summary>
        /// Reads and writes through getBoxFix1000 and setBoxFix1000, zero-filling a VisionVec3f
        /// before the native side writes into it.
        /// </summary>
        public VisionVec3f BoxFix1000
        {
            get
            {
                VisionVec3f v = new VisionVec3f();
                NativeMethods.getBoxFix1000(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setBoxFix1000(_toolPtr, value);
        }

        /// <summary>
        /// UseMoveFix and MoveFix are separate native settings. Assigning MoveFix does not turn on
        /// UseMoveFix, so both must be set for the pair to be switched on together.
        /// </summary>
        public bool UseMoveFix
        {
            get => NativeMethods.getUseMoveFix(_toolPtr);
            set => NativeMethods.setUseMoveFix(_toolPtr, value);
        }

        public VisionVec2f MoveFix
        {
            get
            {
                VisionVec2f v = new VisionVec2f();
                NativeMethods.getMoveFix(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setMoveFix(_toolPtr, value);
        }

        /// <summary>
        /// Same split as the move pair: UseSpeedFix and SpeedFix are written separately, and
        /// neither setter touches the other.
        /// </summary>
        public bool UseSpeedFix
        {
            get => NativeMethods.getUseSpeedFix(_toolPtr);
            set => NativeMethods.setUseSpeedFix(_toolPtr, value);
        }

        public VisionVec2f SpeedFix
        {
            get
            {
                VisionVec2f v = new VisionVec2f();
                NativeMethods.getSpeedFix(_toolPtr, ref v);

                return v;
            }
            set => NativeMethods.setSpeedFix(_toolPtr, value);
        }

        /// <summary>
        /// Passed to the native tool as a plain int, with no unit or range applied on the managed
        /// side.
        /// </summary>
        public int Exposure
        {
            get => NativeMethods.getExposure(_toolPtr);
            set => NativeMethods.setExposure(_toolPtr, value);
        }

        public bool RgbdRegister
        {
            get => NativeMethods.getRgbdRegister(_toolPtr);
            set => NativeMethods.setRgbdRegister(_toolPtr, value);
        }

        public bool GroundAsBg
        {
            get => NativeMethods.getGroundAsBg(_toolPtr);
            set => NativeMethods.setGroundAsBg(_toolPtr, value);
        }

        public float DrawIrregHeightCoef
        {
            get => NativeMethods.getDrawIrregHeightCoef(_toolPtr);
            set => NativeMethods.setDrawIrregHeightCoef(_toolPtr, value);
        }

        /// <summary>
        /// Reading the background runs three steps in a fixed order. First getBg fills an empty
        /// VisionBgResult. Then it is converted into a EvrinexBgResult. Only then is
        /// BgBuilder_clearBgResult called on it. The conversion therefore reads r before the clear
        /// call touches it.
        /// </summary>
        public EvrinexBgResult Bg
        {
            get
            {
                VisionBgResult r = new VisionBgResult();
                NativeMethods.getBg(_toolPtr, ref r);
                EvrinexBgResult result = r.ToEvrinexBgResult();
                NativeMethods.BgBuilder_clearBgResult(ref r);
                return result;
            }
            // Wraps the managed background in a new VisionBgResult through its constructor and
            // passes it to setBg. Each assignment builds its own interop struct.
            set => NativeMethods.setBg(_toolPtr, new VisionBgResult(value));
        }

        #region methods

        /// <summary>
        /// Runs one measurement on a depth image and a colour image, passing each as its native
        /// image handle. The native status goes out through code. The result is converted whatever
        /// that status is, so callers should check code before relying on the returned
        /// PackageMeasureResult.
        /// </summary>
        public PackageMeasureResult compute(VisionImage depth, VisionImage color, out int code)
        {
            // Starts with an empty Result_C for packageMeasure_compute to fill by ref.
            Result_C res = new Result_C();
            code = NativeMethods.packageMeasure_compute(_toolPtr, depth.NativeImage(), color.NativeImage(), ref res);
            // The managed result is built first and packageMeasure_clearResult runs afterwards.
            // Conversion thus reads res while it still holds what compute wrote, and the clear
            // runs on every call, whatever the code.
            PackageMeasureResult result = res.ToPackageMeasureResult();
            NativeMethods.packageMeasure_clearResult(ref res);
            return result;
        }

        /// <summary>
        /// Passes the native handles of depth, color and groundMask, together with the roi struct,
        /// to the native tool and returns its int status unchanged. groundMask is taken by ref, but
        /// this method never reassigns the variable; only its native image handle is handed over.
        /// </summary>
        internal int genBgDepthFromSingleImage(VisionImage depth, VisionImage color, VisionRect2i roi, ref VisionImage groundMask)
        {
            return NativeMethods.genBgDepthFromSingleImage(_toolPtr, depth.NativeImage(), color.NativeImage(), roi, groundMask.NativeImage());
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Guards against deleting the native tool twice. It becomes true right after the delete,
        /// so later Dispose calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// The native tool is unmanaged, so it is deleted whether disposing is true or false. The
        /// flag only decides whether this is the first disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.packageMeasure_delete(_toolPtr);
                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point of the dispose pattern. It releases the native tool through
        /// Dispose(true) and then asks the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
