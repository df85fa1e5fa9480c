/*
 * Wraps a native vector of strings in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfString : DisposableBasaltObject, Internal.Vectors.IStdVector<string>
  {
    /// <summary>
    /// Takes over an existing native pointer. Once DisposeUnmanaged runs, it deletes that vector,
    /// so the pointer must not be freed elsewhere.
    /// </summary>
    public VectorOfString(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_string_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public string[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<string>();

      var result = new string[size];
      for (int i = 0; i < size; i++)
        result[i] = NativeMethods.vector_string_getElement(this.ptr, i);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_string_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
