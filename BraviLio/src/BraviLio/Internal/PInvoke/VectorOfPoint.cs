/*
 * Wraps a native vector of integer points in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfPoint : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionPoint2i>
  {
    /// <summary>
    /// Takes over an existing native pointer. Once DisposeUnmanaged runs, it deletes that vector,
    /// so the pointer must not be freed elsewhere.
    /// </summary>
    public VectorOfPoint(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_Point_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionPoint2i[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionPoint2i>();

      var result = new VisionPoint2i[size];
      NativeMethods.vector_Point_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_Point_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
