/*
 * Wraps a native vector of network interface records in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  public class VectorOfInterfaceInfo : DisposableBasaltObject, Internal.Vectors.IStdVector<VisionDeviceInterfaceInfo>
  {
    public VectorOfInterfaceInfo()
    {
      this.ptr = NativeMethods.vector_InterfaceInfo_new1();
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_InterfaceInfo_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public VisionDeviceInterfaceInfo[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<VisionDeviceInterfaceInfo>();

      var result = new VisionDeviceInterfaceInfo[size];
      NativeMethods.vector_InterfaceInfo_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_InterfaceInfo_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
