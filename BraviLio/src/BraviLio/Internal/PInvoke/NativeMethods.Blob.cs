/*
 * Declares the managed entry points into the native BasaltExtern library for a blob-analysis
 * object, all using the Cdecl convention. BlobAnalysis_New1 is the only function here that takes
 * no nint handle and returns one; every other function takes an nint as its first argument, and
 * BlobAnalysis_delete takes nothing else. Settings are read and written through matching get/set
 * pairs, and BlobAnalysis_compute does the work on an image. Booleans cross as single bytes and
 * strings as ANSI char pointers. Results come back through ref parameters, raw addresses and a
 * PcvlError written in place, since no managed logic sits between caller and native code.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Runs the analysis on the object behind ptr for the given image. outputVec, vecAll,
        /// vecFilter, filterKeysVec and sizeVec are bare addresses passed through unchanged, so the
        /// memory behind them has to stay valid for the whole call. labelPtr and colorPtr are
        /// passed by ref, which lets native code store a pointer into each caller variable; read
        /// them only after the call returns. isFilter crosses as one byte because of I1, matching a
        /// one-byte native bool rather than the four-byte BOOL the marshaler uses by default.
        /// pcvlError is filled in place, so the caller inspects it after the call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_compute(nint ptr, nint image, nint outputVec, nint vecAll, ref nint labelPtr, ref nint colorPtr, [MarshalAs(UnmanagedType.I1)] bool isFilter, nint vecFilter, nint filterKeysVec, nint sizeVec, ref PcvlError pcvlError);

        /// <summary>
        /// Takes only the object handle and returns nothing, so it gives no signal if the handle is
        /// already gone; after this call the same nint must not be passed to any BlobAnalysis
        /// function again, including a second delete.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_delete(nint ptr);

        /// <summary>
        /// Struct-valued getters return void and take the struct by ref, so native code writes
        /// straight into the caller's storage. C# requires a ref argument to be definitely assigned
        /// before the call, and the managed struct's layout has to match the native one field for
        /// field or the values land in the wrong fields.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getAngle2f(nint ptr, ref VisionSize2d value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getCircleRoi(nint ptr, ref VisionCircle value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getEllipseRoi1(nint ptr, ref VisionEllipse value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getEllipseRoi2(nint ptr, ref VisionEllipse value);

        /// <summary>
        /// The [return: MarshalAs(UnmanagedType.I1)] tells the marshaler the native return is a
        /// one-byte bool; under the default four-byte BOOL marshaling the upper bytes of the return
        /// register would be read too, and a false could come back as true.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getEnableMorph(nint ptr);

        /// <summary>
        /// Thresholds are plain ints passed by value in both directions; nothing here checks their
        /// range, so whatever a caller sets reaches native code unchanged.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getHardThreshold(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getMapHighThreshold(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getMapLowThreshold(nint ptr);

        /// <summary>
        /// Returns void, so the morph list reaches the caller only through the memory that
        /// morphsVec addresses; that container is created and released outside this declaration,
        /// and nothing here frees it.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getMorphs(nint ptr, nint morphsVec);

        /// <summary>
        /// Each of the seven getPolar_* functions returns a single flag through the same one-byte
        /// bool marshaling, and each has a setPolar_* counterpart below that takes a one-byte bool.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_Hard(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_HardDynamic(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_PixelMapping(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_RelativeHard(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_RelativeSoft(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_Soft(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getPolar_SubtractImage(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getPolygonRoi(nint ptr, ref VisionPolygonInt value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getReadColorsMat(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool BlobAnalysis_getReadLabelsMat(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getRectRoi(nint ptr, ref VisionRect2i value);

        /// <summary>
        /// The Relative* values are doubles, which are blittable and cross the boundary bit for
        /// bit; as with the int thresholds, nothing here limits their range, so NaN or negative
        /// values reach native code as given.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeHardHighTail(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeHardLowTail(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeHardRatio(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeSoftHighRatio(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeSoftHighTail(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeSoftLowRatio(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double BlobAnalysis_getRelativeSoftLowTail(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_getRRectRoi(nint ptr, ref VisionRRect value);

        /// <summary>
        /// Returning string with LPStr makes the marshaler copy the native char* into a new managed
        /// string and then release the native buffer with CoTaskMemFree, so the native side has to
        /// hand back memory from that allocator; a null pointer comes back as a null string.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string BlobAnalysis_getSegMode(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getShape(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getSoftHighThreshold(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getSoftLowThreshold(nint ptr);

        /// <summary>
        /// Returns a raw image address rather than a managed object; nothing in this declaration
        /// ties that address's lifetime to the managed side.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint BlobAnalysis_getStandardImage(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int BlobAnalysis_getSubtractThreshold(nint ptr);

        /// <summary>
        /// modeString is converted to a temporary null-terminated ANSI copy that lives only for the
        /// call, and a null string passes a null pointer. The nint returned is the value that fits
        /// the ptr parameter of every other BlobAnalysis function in this file.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint BlobAnalysis_New1([MarshalAs(UnmanagedType.LPStr)] string modeString);

        /// <summary>
        /// Setters pass the struct by value, so native code receives its own copy; changing the
        /// caller's struct after the call cannot reach the stored setting.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setAngle2f(nint ptr, VisionSize2d value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setCircleRoi(nint ptr, VisionCircle value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setEllipseRoi1(nint ptr, VisionEllipse value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setEllipseRoi2(nint ptr, VisionEllipse value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setEnableMorph(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setHardThreshold(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setMapHighThreshold(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setMapLowThreshold(nint ptr, int value);

        /// <summary>
        /// vec is passed as a bare address, so the caller has to keep the container it points to
        /// alive at least until the call returns.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setMorphs(nint ptr, nint vec);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_Hard(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_HardDynamic(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_PixelMapping(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_RelativeHard(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_RelativeSoft(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_Soft(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolar_SubtractImage(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setPolygonRoi(nint ptr, VisionPolygonInt value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setReadColorsMat(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setReadLabelsMat(nint ptr, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRectRoi(nint ptr, VisionRect2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeHardHighTail(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeHardLowTail(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeHardRatio(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeSoftHighRatio(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeSoftHighTail(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeSoftLowRatio(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRelativeSoftLowTail(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setRRectRoi(nint ptr, VisionRRect value);

        /// <summary>
        /// value is marshaled as a temporary ANSI copy that is freed once the call returns, so if
        /// native code keeps the mode it has to copy the characters rather than hold the pointer.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setSegMode(nint ptr, [MarshalAs(UnmanagedType.LPStr)] string value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setShape(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setSoftHighThreshold(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setSoftLowThreshold(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setStandardImage(nint ptr, nint image);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void BlobAnalysis_setSubtractThreshold(nint ptr, int value);
    }
}
