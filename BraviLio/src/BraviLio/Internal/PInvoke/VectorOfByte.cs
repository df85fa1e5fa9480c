/*
 * Wraps a native vector of bytes in a disposable managed object. The pointer comes from a
 * native constructor or from a caller, size and elements are read through NativeMethods, and
 * DisposeUnmanaged deletes the native vector before the base cleanup runs.
 */
namespace BraviLio.Internal.PInvoke
{
  internal class VectorOfByte : DisposableBasaltObject, Internal.Vectors.IStdVector<byte>
  {
    public VectorOfByte()
    {
      this.ptr = NativeMethods.vector_byte_new1();
    }

    public VectorOfByte(List<byte> values)
    {
      var data = values.ToArray();
      this.ptr = NativeMethods.vector_byte_new2(data, data.Length);
    }

    public int Size
    {
      get
      {
        var ret = NativeMethods.vector_byte_getSize(this.ptr);
        GC.KeepAlive(this);
        return (int)ret;
      }
    }

    public byte[] ToArray()
    {
      var size = Size;
      if (size == 0)
        return Array.Empty<byte>();

      var result = new byte[size];
      NativeMethods.vector_byte_getElements(this.ptr, result);
      GC.KeepAlive(this);
      return result;
    }

    protected override void DisposeUnmanaged()
    {
      NativeMethods.vector_byte_delete(this.ptr);
      base.DisposeUnmanaged();
    }
  }
}
