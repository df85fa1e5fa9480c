/*
 * Wraps a native vector of float sizes in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfSize2f : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionSize2f>
  {
    public VectorOfSize2f(List<VisionSize2f> values)
    {
      var data = values.ToArray();
      this.ptr = NativeMethods.vector_Size2f_new2(data, data.Length);
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_Size2f_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionSize2f[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionSize2f>();

      var result = new VisionSize2f[size];
      NativeMethods.vector_Size2f_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_Size2f_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
