/*
 * Wraps a native vector of floats in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfFloat : DisposableBasaltObject, Internal.Vectors.IStdVector<float>
  {
    public VectorOfFloat()
    {
      this.ptr = NativeMethods.vector_float_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_float_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public float[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<float>();

      var result = new float[size];
      NativeMethods.vector_float_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_float_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
