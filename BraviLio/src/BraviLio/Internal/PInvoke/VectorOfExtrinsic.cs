/*
 * Wraps a native vector of camera extrinsics in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfExtrinsic : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionExtrinsic>
  {
    /// <summary>
    /// Takes over an existing native pointer. Once DisposeUnmanaged runs, it deletes that vector,
    /// so the pointer must not be freed elsewhere.
    /// </summary>
    public VectorOfExtrinsic(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_Extrinsic_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionExtrinsic[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionExtrinsic>();

      var result = new VisionExtrinsic[size];
      NativeMethods.vector_Extrinsic_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_Extrinsic_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
