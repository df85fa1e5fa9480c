/*
 * Wraps a native vector of float points in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfPoint2f : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionPoint2f>
  {
    public VectorOfPoint2f()
    {
      this.ptr = NativeMethods.vector_Point2f_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_Point2f_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionPoint2f[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionPoint2f>();

      var result = new VisionPoint2f[size];
      NativeMethods.vector_Point2f_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_Point2f_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
