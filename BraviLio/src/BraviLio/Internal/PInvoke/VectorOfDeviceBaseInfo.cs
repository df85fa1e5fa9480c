/*
 * Wraps a native vector of camera device records in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  public class VectorOfDeviceBaseInfo : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionDeviceBaseInfo>
  {
    public VectorOfDeviceBaseInfo()
    {
      this.ptr = NativeMethods.vector_DeviceBaseInfo_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_DeviceBaseInfo_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionDeviceBaseInfo[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionDeviceBaseInfo>();

      var result = new VisionDeviceBaseInfo[size];
      NativeMethods.vector_DeviceBaseInfo_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_DeviceBaseInfo_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
