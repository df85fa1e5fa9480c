/*
 * Wraps a native vector of 32-bit integers in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfInt32 : DisposableBasaltObject, Internal.Vectors.IStdVector<int>
  {
    public VectorOfInt32()
    {
      this.ptr = NativeMethods.vector_int32_new1();
    }

    public VectorOfInt32(List<int> values)
    {
      var data = values.ToArray();
      this.ptr = NativeMethods.vector_int32_new2(data, data.Length);
    }

    /// <summary>
    /// Takes over an existing native pointer. Once DisposeUnmanaged runs, it deletes that vector,
    /// so the pointer must not be freed elsewhere.
    /// </summary>
    public VectorOfInt32(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_int32_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public int[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<int>();

      var result = new int[size];
      NativeMethods.vector_int32_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_int32_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
