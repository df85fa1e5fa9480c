/*
 * Declares BasaltExtern accessors for native vectors of many element types, all using Cdecl. Each
 * element type follows one protocol used by the VectorOf* wrappers. new1 creates an empty vector,
 * new2 builds one from a managed array plus an explicit count, getSize returns the count as a
 * long, getElements copies every element into a caller-allocated array, and delete frees the
 * vector. The wrappers read Size first and return Array.Empty at 0 without calling getElements.
 * Otherwise they allocate exactly Size slots, and they call delete from DisposeUnmanaged.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Frees the native vector, after which its pointer must not be passed to any other
        /// function in this set.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_BlobResult_delete(nint ptr);

        /// <summary>
        /// No count is passed, so the array must be sized from getSize first. For example, a size
        /// of 4 means a four-element array filled at indices 0 to 3. [In, Out] carries the native
        /// writes back to the managed array.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_BlobResult_getElements(nint ptr, [In, Out] VisionBlobResult[] result);

        /// <summary>
        /// The count arrives as a 64-bit long, and the wrappers cast it to int.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_BlobResult_getSize(nint ptr);

        /// <summary>
        /// Creates an empty vector that native routines can fill later through the returned
        /// pointer.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_BlobResult_new1();

        /// <summary>
        /// Unlike getElements, this call is told the buffer length through numBuf and can report
        /// failure through error, so the byte array must have at least numBuf slots.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_byte_copy(nint ptr, [In, Out] byte[] result, int numBuf, ref PcvlError error);

        /// <summary>
        /// VectorOfByte calls this from DisposeUnmanaged before the base cleanup.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_byte_delete(nint ptr);

        /// <summary>
        /// VectorOfInt32 calls this for every pointer it holds, including one it adopted through
        /// its raw-pointer constructor.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_int32_delete(nint resultsVec);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_PMAlignResult_delete(nint ptr);

        /// <summary>
        /// The PMAlignResult set follows the usual protocol, but its getElements is declared
        /// further down.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_PMAlignResult_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_PMAlignResult_new1();

        /// <summary>
        /// Only new1, getSize, getElements and delete are declared for this element type.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_BlobItemResult_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_BlobItemResult_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_BlobItemResult_getElements(nint ptr, [In, Out] VisionBlobItemResult[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_BlobItemResult_delete(nint ptr);

        /// <summary>
        /// Used by the parameterless VectorOfInt32 constructor.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_int32_new1();

        /// <summary>
        /// VectorOfInt32(List&lt;int&gt;) copies the list into an array and passes data.Length as
        /// the count. A list of three ints therefore sends a three-element array and 3.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_int32_new2(int[] data, int length);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_int32_getSize(nint ptr);

        /// <summary>
        /// VectorOfInt32.ToArray calls this only when Size is not 0, with an array of exactly Size
        /// ints.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_int32_getElements(nint ptr, [In, Out] int[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_byte_new1();

        /// <summary>
        /// VectorOfByte(List&lt;byte&gt;) uses this the same way, passing the array and its length.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_byte_new2(byte[] data, int length);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_byte_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_byte_getElements(nint ptr, [In, Out] byte[] dst);

        /// <summary>
        /// Float vectors have only an empty constructor, so their contents come from native code.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_float_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_float_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_float_getElements(nint ptr, [In, Out] float[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_float_delete(nint ptr);

        /// <summary>
        /// Double vectors have no constructor here. VectorOfDouble adopts a pointer obtained
        /// elsewhere and frees it on dispose.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_double_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_double_getElements(nint ptr, [In, Out] double[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_double_delete(nint ptr);

        /// <summary>
        /// String vectors are read one element at a time, since no bulk copy is declared.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_string_getSize(nint ptr);

        /// <summary>
        /// The returned char pointer is marshalled as an ANSI string. After copying it into a
        /// managed string, the runtime frees the native buffer with CoTaskMemFree. The index is an
        /// int even though the size is a long.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string vector_string_getElement(nint ptr, int index);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_string_delete(nint ptr);

        /// <summary>
        /// VectorOfPoint adopts an existing pointer and reads VisionPoint2i elements through this
        /// set.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_Point_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Point_getElements(nint ptr, [In, Out] VisionPoint2i[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Point_delete(nint ptr);

        /// <summary>
        /// VectorOfExtrinsic adopts an existing pointer, just as VectorOfPoint does.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_Extrinsic_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Extrinsic_getElements(nint ptr, [In, Out] VisionExtrinsic[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Extrinsic_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_SingleResult_getSize(nint ptr);

        /// <summary>
        /// The elements are VisionPackageMeasureSingleResult structs, whose layout must match the
        /// native record.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_SingleResult_getElements(nint ptr, [In, Out] VisionPackageMeasureSingleResult[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_SingleResult_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_Point2f_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_Point2f_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Point2f_getElements(nint ptr, [In, Out] VisionPoint2f[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Point2f_delete(nint ptr);

        /// <summary>
        /// Builds a vector from a managed array of sizes and the given count.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_Size2f_new2(VisionSize2f[] data, int length);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_Size2f_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Size2f_getElements(nint ptr, [In, Out] VisionSize2f[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_Size2f_delete(nint ptr);

        /// <summary>
        /// Used by the VectorOfEdgeResult constructor, which then exposes the contents through Size
        /// and ToArray.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_EdgeResult_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_EdgeResult_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_EdgeResult_getElements(nint ptr, [In, Out] VisionCaliperToolEdgeResult[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_EdgeResult_delete(nint ptr);

        /// <summary>
        /// Belongs with the PMAlignResult set above and fills an array sized from
        /// vector_PMAlignResult_getSize.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_PMAlignResult_getElements(nint ptr, [In, Out] VisionPMAlignResult[] dst);

        /// <summary>
        /// The FeatureInfo, DeviceBaseInfo and InterfaceInfo sets back public wrapper classes, but
        /// the calls themselves stay internal.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_FeatureInfo_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_FeatureInfo_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_FeatureInfo_getElements(nint ptr, [In, Out] VisionDeviceFeatureInfo[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_FeatureInfo_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_DeviceBaseInfo_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_DeviceBaseInfo_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_DeviceBaseInfo_getElements(nint ptr, [In, Out] VisionDeviceBaseInfo[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_DeviceBaseInfo_delete(nint ptr);

        /// <summary>
        /// Network interface records use the same new1, size, copy and delete sequence.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint vector_InterfaceInfo_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long vector_InterfaceInfo_getSize(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_InterfaceInfo_getElements(nint ptr, [In, Out] VisionDeviceInterfaceInfo[] dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void vector_InterfaceInfo_delete(nint ptr);
    }
}
