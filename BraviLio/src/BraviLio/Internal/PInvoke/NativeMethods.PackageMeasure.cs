/*
 * Binds the native package measurement tool through its C entry points. packageMeasure_new1 hands
 * back an instance as an opaque nint, and all other calls except packageMeasure_clearResult take
 * that value as toolPtr, so the handle is the only state they share. Settings are read and written
 * in get/set pairs: scalars travel as return values and value parameters, while struct settings
 * come back through a ref parameter the native side writes into and go in by value. By name, the
 * lifecycle runs create, configure, compute into a Result_C and clear it as often as needed, then
 * delete the handle once.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// All entry points use Cdecl, where the caller removes the arguments. On 32-bit x86 this
        /// must match how the native exports were built or the stack is corrupted, while on x64 and
        /// ARM64 the runtime uses the one platform convention and the setting changes nothing.
        /// Returned bools are marshalled as one byte because the default is a four-byte Win32 BOOL,
        /// which would also read the three bytes above a native one-byte bool and could turn false
        /// into true.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getAlwaysBox(nint toolPtr);

        /// <summary>
        /// The library is resolved by name on the first call into it, with the runtime trying
        /// platform prefixes and extensions. If it cannot be found, that call throws
        /// DllNotFoundException, and a declared name that matches no export throws
        /// EntryPointNotFoundException only when that particular method is first called, so such a
        /// mismatch surfaces late rather than at startup.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getBasePlaneOffset(nint toolPtr);

        /// <summary>
        /// The struct goes by reference, so the native side receives the address of the caller's
        /// VisionBgResult and writes into it in place. C# requires the variable to be assigned
        /// before the call, so callers start from a value such as default, and any field the native
        /// code leaves untouched keeps that starting value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getBg(nint toolPtr, ref VisionBgResult r);

        /// <summary>
        /// Returned as a byte, so the value seen in managed code always lies between 0 and 255;
        /// widening it to int for arithmetic is implicit and exact.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern byte getBgColorDiff(nint toolPtr);

        /// <summary>
        /// Indents are signed 32-bit ints on both the read and the write side, so the marshaller
        /// passes negative numbers through unchanged; nothing in these declarations restricts them
        /// to zero or more.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getBottomIndent(nint toolPtr);

        /// <summary>
        /// The cutting coefficient comes back as a float pair and the cutting threshold as an
        /// integer pair, so mixing up the two struct types is a compile error rather than a silent
        /// misread.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getBoxCuttingCoef(nint toolPtr, ref VisionVec2f v);

        /// <summary>
        /// The method is a plain int rather than an enum, so the marshaller checks nothing about it
        /// and any int read or written here crosses the boundary as is.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getBoxCuttingMethod(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getBoxCuttingThresh(nint toolPtr, ref VisionVec2i v);

        /// <summary>
        /// getBoxFix and getBoxFix1000 have identical signatures, as do their setters and both
        /// IrregFix pairs, so calling the wrong member of a pair compiles and runs with no error
        /// raised on this side.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getBoxFix(nint toolPtr, ref VisionVec3f v);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getBoxFix1000(nint toolPtr, ref VisionVec3f v);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getCalcHeadOri(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getCutOutOfProjectedSafeRect(nint toolPtr);

        /// <summary>
        /// Float settings are single precision. A double from calling code has to be cast down,
        /// which rounds to the nearest float, so 0.1 arrives as roughly 0.100000001, and the value
        /// read back after writing it compares unequal to the double 0.1.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getDrawIrregHeightCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getEdgeCuttingCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getEdgeSensitive(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getErodeToSeparate(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getErodeToSeparateLenMm(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getExposure(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getFrontImageSpeckleFilterArea(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getFrontImageSpeckleFilterDiff(nint toolPtr);

        /// <summary>
        /// Several settings come as a flag plus a number, each read by its own call, such as
        /// GradientToSeparate with its threshold, ErodeToSeparate with its length and
        /// RemoveSmallArea with its size. Reading both halves takes two native calls, with nothing
        /// here making the pair atomic.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getGradientToSeparate(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getGradientToSeparateThresh(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getGroundAsBg(nint toolPtr);

        /// <summary>
        /// HeadDivCoef is an int while the two head reduce coefficients next to it are floats, so
        /// the three cannot be handled through one shared numeric type without conversions.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getHeadDivCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getHeadReduceCoefH(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getHeadReduceCoefW(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getIntegeralReal(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getIrregFix(nint toolPtr, ref VisionVec3f v);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getIrregFix1000(nint toolPtr, ref VisionVec3f v);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getIrregIvolCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getIsThinObj(nint toolPtr);

        /// <summary>
        /// LeastHeight is the only unsigned 32-bit value in this set, on both the read and write
        /// side, so values from 0 to 4294967295 are representable and a negative one cannot come
        /// back.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern uint getLeastHeight(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getLeftIndent(nint toolPtr);

        /// <summary>
        /// MaskBlack and MaskBlackToHighest are read and written through separate calls, so each
        /// needs its own call to read or change.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getMaskBlack(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getMaskBlackToHighest(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getMaxFrontPlaneSd(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getMaxShrinkedCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getMeasureTotal(nint toolPtr);

        /// <summary>
        /// MinArea is an int whereas RemoveSmallAreaSize is a float, so a value copied between the
        /// two through these declarations needs a conversion and may lose its fraction.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getMinArea(nint toolPtr);

        /// <summary>
        /// The move correction vector and getUseMoveFix are separate calls, as are the speed
        /// correction vector and getUseSpeedFix, so reading a vector says nothing about the
        /// matching flag, and changing one through its setter leaves the other call's argument
        /// untouched.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getMoveFix(nint toolPtr, ref VisionVec2f v);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getMultiObj(nint toolPtr);

        /// <summary>
        /// AlwaysBox and NeverBox are two independent bools with separate getters and setters, so
        /// nothing in these declarations stops both from being true at once.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getNeverBox(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getOnlyAllInSafeArea(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getOnlySafeAreaOnDepth(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getOptimizeBox(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getPixelsCutForPlane(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getPrefilterOutOfSafeRect(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getRemoveColorOf0Height(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getRemoveFullyContained(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getRemoveGradThresh(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getRemoveSmallArea(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getRemoveSmallAreaSize(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getRemoveSmallSafeRectInside(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getRemoveSmallSafeRectInsideCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getRgbdRegister(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getRightIndent(nint toolPtr);

        /// <summary>
        /// The region of interest comes back through a ref VisionRect2i in the same way as the
        /// other struct getters, written into the caller's own variable.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getRoi(nint toolPtr, ref VisionRect2i rect);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getRotateFix(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getSafeRectCoeff(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getShrinkIrregular(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getSideEffectBias(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getSideEffectCoef(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getSpeedFix(nint toolPtr, ref VisionVec2f v);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getStrategyOfPick(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getThinObjType(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getThinThred(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int getTopIndent(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getUseBgColor(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getUseMoveFix(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getUseRectBounding(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getUseSpeedFix(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool getValidAreaCheck(nint toolPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float getValidInSafe(nint toolPtr);

        /// <summary>
        /// This is the only entry point besides packageMeasure_new1 that takes no tool handle. It
        /// works on the Result_C passed by reference, so it acts on the caller's own struct, which
        /// can be the same variable handed to packageMeasure_compute, rather than on a copy.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void packageMeasure_clearResult(ref Result_C res);

        /// <summary>
        /// The two image arguments are raw native pointers, so the garbage collector cannot see
        /// that any managed object owning them is still in use. Such owners have to stay reachable
        /// until this returns, for example with GC.KeepAlive after the call. res is passed by
        /// reference so the results land in the caller's struct, and the int return value is passed
        /// back unchanged.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int packageMeasure_compute(nint toolPtr, nint image, nint image2, ref Result_C res);

        /// <summary>
        /// The handle goes in by value, so this call cannot zero the caller's variable. It keeps
        /// its old address afterwards, and the code that owns it has to stop passing it to any
        /// entry point itself.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void packageMeasure_delete(nint toolPtr);

        /// <summary>
        /// Returns the tool instance as an opaque native-sized integer, the source of every toolPtr
        /// in this class. The value is passed back unchecked, so a zero result does not raise an
        /// exception here.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint packageMeasure_new1();

        /// <summary>
        /// Bool arguments are likewise marshalled as one byte, keeping each setter's parameter
        /// width in step with the width its getter returns.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setAlwaysBox(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBasePlaneOffset(nint toolPtr, float value);

        /// <summary>
        /// Unlike getBg, the struct goes in by value: the marshaller copies it for the call, so the
        /// native side cannot change the caller's variable. Its managed layout has to match the
        /// native one field for field for both directions to agree.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBg(nint toolPtr, VisionBgResult value);

        /// <summary>
        /// C# has no implicit conversion from int to byte, so callers cast. A checked cast throws
        /// OverflowException outside 0 to 255, while an unchecked one wraps modulo 256, so 300
        /// arrives as 44.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBgColorDiff(nint toolPtr, byte value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBottomIndent(nint toolPtr, int value);

        /// <summary>
        /// Struct settings are copied into the call, so changing the caller's VisionVec2f
        /// afterwards has no effect until the setter runs again.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBoxCuttingCoef(nint toolPtr, VisionVec2f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBoxCuttingMethod(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBoxCuttingThresh(nint toolPtr, VisionVec2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBoxFix(nint toolPtr, VisionVec3f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setBoxFix1000(nint toolPtr, VisionVec3f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setCalcHeadOri(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setCutOutOfProjectedSafeRect(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setDrawIrregHeightCoef(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setEdgeCuttingCoef(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setEdgeSensitive(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setErodeToSeparate(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setErodeToSeparateLenMm(nint toolPtr, float value);

        /// <summary>
        /// Exposure passes as an int with no unit conversion on this side, so the number the caller
        /// holds is exactly what the native side receives.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setExposure(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setFrontImageSpeckleFilterArea(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setFrontImageSpeckleFilterDiff(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setGradientToSeparate(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setGradientToSeparateThresh(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setGroundAsBg(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// Passing a fractional coefficient needs an explicit cast to int, which truncates toward
        /// zero, so 2.7 becomes 2 and -2.7 becomes -2.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setHeadDivCoef(nint toolPtr, int value);

        /// <summary>
        /// Height and width reduction are written by two separate calls, so there is a moment
        /// between them when the tool holds the new height with the old width; that matters only if
        /// another thread uses the same handle meanwhile.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setHeadReduceCoefH(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setHeadReduceCoefW(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setIntegeralReal(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setIrregFix(nint toolPtr, VisionVec3f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setIrregFix1000(nint toolPtr, VisionVec3f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setIrregIvolCoef(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setIsThinObj(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// C# has no implicit conversion from int to uint. An unchecked cast of -1 arrives as
        /// 4294967295 instead of being rejected, and a checked cast throws OverflowException.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setLeastHeight(nint toolPtr, uint value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setLeftIndent(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMaskBlack(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMaskBlackToHighest(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMaxFrontPlaneSd(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMaxShrinkedCoef(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMeasureTotal(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMinArea(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMoveFix(nint toolPtr, VisionVec2f value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setMultiObj(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setNeverBox(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setOnlyAllInSafeArea(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setOnlySafeAreaOnDepth(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setOptimizeBox(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setPixelsCutForPlane(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setPrefilterOutOfSafeRect(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveColorOf0Height(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveFullyContained(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveGradThresh(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveSmallArea(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveSmallAreaSize(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveSmallSafeRectInside(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRemoveSmallSafeRectInsideCoef(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRgbdRegister(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRightIndent(nint toolPtr, int value);

        /// <summary>
        /// The rectangle is an integer struct, so a region computed in floating point has to be
        /// rounded or truncated by the caller before it is passed.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRoi(nint toolPtr, VisionRect2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setRotateFix(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setSafeRectCoeff(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setShrinkIrregular(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setSideEffectBias(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setSideEffectCoef(nint toolPtr, float value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setSpeedFix(nint toolPtr, VisionVec2f value);

        /// <summary>
        /// Pick strategy and thin object type are plain ints, like the cutting method, so only the
        /// caller's own numbering gives them meaning.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setStrategyOfPick(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setThinObjType(nint toolPtr, int value);

        /// <summary>
        /// ThinThred is set as an int, separately from setIsThinObj and setThinObjType, so three
        /// calls touch the thin-object settings and each can be issued without the others.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setThinThred(nint toolPtr, int value);

        /// <summary>
        /// Each edge indent is written by its own call, so adjusting all four edges takes four
        /// native calls with no single call covering the set.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setTopIndent(nint toolPtr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setUseBgColor(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setUseMoveFix(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setUseRectBounding(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setUseSpeedFix(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setValidAreaCheck(nint toolPtr, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// The last setter takes a float like the other coefficients. NaN and infinities are valid
        /// float values and pass through the marshaller unchanged, and nothing in this declaration
        /// rejects them.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void setValidInSafe(nint toolPtr, float value);
    }
}
