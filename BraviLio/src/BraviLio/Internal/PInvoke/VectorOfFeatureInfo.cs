/*
 * Wraps a native vector of camera feature records in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  public class VectorOfFeatureInfo : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionDeviceFeatureInfo>
  {
    public VectorOfFeatureInfo()
    {
      this.ptr = NativeMethods.vector_FeatureInfo_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_FeatureInfo_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionDeviceFeatureInfo[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionDeviceFeatureInfo>();

      var result = new VisionDeviceFeatureInfo[size];
      NativeMethods.vector_FeatureInfo_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_FeatureInfo_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
