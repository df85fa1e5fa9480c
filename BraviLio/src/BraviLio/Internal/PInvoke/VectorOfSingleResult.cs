/*
 * Wraps a native vector of package-measure single results in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfSingleResult : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionPackageMeasureSingleResult>
  {
    /// <summary>
    /// Takes over an existing native pointer. Once DisposeUnmanaged runs, it deletes that vector,
    /// so the pointer must not be freed elsewhere.
    /// </summary>
    public VectorOfSingleResult(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_SingleResult_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionPackageMeasureSingleResult[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionPackageMeasureSingleResult>();

      var result = new VisionPackageMeasureSingleResult[size];
      NativeMethods.vector_SingleResult_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_SingleResult_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
