/*
 * Wraps a native vector of caliper edge results in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfEdgeResult : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionCaliperToolEdgeResult>
  {
    public VectorOfEdgeResult()
    {
      this.ptr = NativeMethods.vector_EdgeResult_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_EdgeResult_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionCaliperToolEdgeResult[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionCaliperToolEdgeResult>();

      var result = new VisionCaliperToolEdgeResult[size];
      NativeMethods.vector_EdgeResult_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_EdgeResult_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
