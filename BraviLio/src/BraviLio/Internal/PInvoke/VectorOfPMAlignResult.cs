/*
 * Wraps a native vector of pattern-alignment results in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfPMAlignResult : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionPMAlignResult>
  {
    public VectorOfPMAlignResult()
    {
      this.ptr = NativeMethods.vector_PMAlignResult_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_PMAlignResult_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionPMAlignResult[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionPMAlignResult>();

      var result = new VisionPMAlignResult[size];
      NativeMethods.vector_PMAlignResult_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_PMAlignResult_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
