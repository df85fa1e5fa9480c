/*
 * Wraps native vectors of blob records in disposable managed objects. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfBlobItemResult : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionBlobItemResult>
  {
    public VectorOfBlobItemResult()
    {
      this.ptr = NativeMethods.vector_BlobItemResult_new1();
    }

    public VectorOfBlobItemResult(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_BlobItemResult_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionBlobItemResult[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionBlobItemResult>();

      var result = new VisionBlobItemResult[size];
      NativeMethods.vector_BlobItemResult_getElements(this.ptr, result);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_BlobItemResult_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }

  internal class VectorOfBlobResult : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionBlobResult>
  {
    public VectorOfBlobResult()
    {
      this.ptr = NativeMethods.vector_BlobResult_new1();
    }

    /// <summary>
    /// Takes over an existing native pointer. Once DisposeUnmanaged runs, it deletes that vector,
    /// so the pointer must not be freed elsewhere.
    /// </summary>
    public VectorOfBlobResult(IntPtr rawPtr)
    {
      this.ptr = rawPtr;
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_BlobResult_getSize(this.ptr);
        // Keeps this wrapper reachable until the native call returns, so finalization cannot
        // delete the vector mid-call.
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionBlobResult[] ToArray()
    {
      var size = Size;
      // An empty vector returns the shared empty array and skips the native copy.
      if (size == 0)
        return Array.Empty<VisionBlobResult>();

      var result = new VisionBlobResult[size];
      NativeMethods.vector_BlobResult_getElements(this.ptr, result);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_BlobResult_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
