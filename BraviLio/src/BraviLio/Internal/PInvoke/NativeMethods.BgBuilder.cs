/*
 * Declares the cdecl P/Invoke entry points into the native BasaltExtern library for a background
 * builder, which the runtime resolves by platform naming, for example BasaltExtern.dll on Windows.
 * BgBuilder_new takes a mode string and returns an nint handle. Every other function except
 * BgBuilder_clearBgResult takes such a handle as its first argument, and BgBuilder_delete is
 * paired with BgBuilder_new. Plain settings use getters and setters with no error channel, while
 * the AutoExtract, AverageImage and FixedZ parameters report status through a ref int.
 * BgBuilder_compute and the load call report through a PcvlError, and results travel in a
 * VisionBgResult struct.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// With no EntryPoint set, the export is found by this exact method name, so the spelling
        /// BgBuidler_loadBg must match the native symbol character for character.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuidler_loadBg(nint ptr, ref PcvlError error);

        /// <summary>
        /// A string return marshaled as LPStr is copied from the native ANSI buffer, and the
        /// runtime then frees that buffer with CoTaskMemFree, so the native side must return memory
        /// that allocator can release.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BgBuilder_bgColorFileName(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BgBuilder_bgDepthFileName(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BgBuilder_bgPlaneFileName(nint ptr);

        /// <summary>
        /// Takes only a result struct and no builder handle; ref marshals the struct in and back
        /// out, so native changes reach the caller's variable.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_clearBgResult(ref VisionBgResult evrinexBgResult);

        /// <summary>
        /// Takes the builder and two image handles. The bool return is marshaled as I1 because
        /// default bool marshaling expects a four-byte Win32 BOOL, and the result and error structs
        /// are written back through ref.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BgBuilder_compute(nint ptr, nint image, nint image2, ref VisionBgResult evrinexBgResult, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_delete(nint ptr);

        /// <summary>
        /// Struct getters write through a ref value and put the status in a ref int; C# requires
        /// both arguments to be definitely assigned before the call, so callers must initialise
        /// them first.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_getAutoExtract_Anchor(nint ptr, ref VisionPoint2i value, ref int error);

        /// <summary>
        /// Scalar getters in the parameter groups return the value directly and put the status in
        /// the separate ref int.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BgBuilder_getAutoExtract_BgCount(nint ptr, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float BgBuilder_getAutoExtract_DistDiff(nint ptr, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float BgBuilder_getAutoExtract_MseDiff(nint ptr, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float BgBuilder_getAutoExtract_ValidAreaRatio(nint ptr, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BgBuilder_getAverageImage_BgCount(nint ptr, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_getAverageImage_DepthRoi(nint ptr, ref VisionRect2i value, ref int error);

        /// <summary>
        /// Has no error parameter, so the only output is the VisionBgResult written back through
        /// ref.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_getBgResult(nint ptr, ref VisionBgResult evrinexBgResult);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BgBuilder_getDir(nint ptr);

        /// <summary>
        /// I1 matches a one-byte native bool; the default four-byte marshaling would read extra
        /// bytes.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BgBuilder_getEnableColor(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BgBuilder_getEnableDepth(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern float BgBuilder_getFixedZ_Z(nint ptr, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BgBuilder_getMode(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BgBuilder_getNameSuffix(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BgBuilder_getSaveRenderedDepth(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BgBuilder_isValidBg(nint ptr);

        /// <summary>
        /// The mode string is passed as a temporary null-terminated ANSI copy that the runtime
        /// frees after the call returns, so the native side must copy it if it keeps it.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint BgBuilder_new([MarshalAs(UnmanagedType.LPStr)] string modeString);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_resetBg(nint ptr);

        /// <summary>
        /// The point is passed by value, so its managed layout must match the native struct field
        /// for field; the matching getter passes it by ref instead.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAutoExtract_Anchor(nint ptr, VisionPoint2i value_wrapper, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAutoExtract_BgCount(nint ptr, int value, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAutoExtract_DistDiff(nint ptr, float value, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAutoExtract_MseDiff(nint ptr, float value, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAutoExtract_ValidAreaRatio(nint ptr, float value, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAverageImage_BgCount(nint ptr, int value, ref int error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setAverageImage_DepthRoi(nint ptr, VisionRect2i value_wrapper, ref int error);

        /// <summary>
        /// Setters without an error parameter, such as those for the directory, mode, name suffix
        /// and enable flags, give no status back to the caller.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setDir(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        /// <summary>
        /// The bool argument is sent as a single byte because of I1, the same as for the bool
        /// getters.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setEnableColor(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setEnableDepth(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setFixedZ_Z(nint ptr, float value, ref int error);

        /// <summary>
        /// BgBuilder_new also takes a mode string, so the mode can be given at creation and changed
        /// later through this setter.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setMode(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setNameSuffix(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BgBuilder_setSaveRenderedDepth(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);
    }
}
