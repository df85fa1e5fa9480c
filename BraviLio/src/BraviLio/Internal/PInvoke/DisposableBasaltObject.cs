/*
 * Base of the managed wrappers that own a native object through a raw pointer. Dispose, or the
 * finaliser when Dispose was never called, runs DisposeUnmanaged exactly once; derived classes
 * delete their native object there before calling the base.
 */
namespace BraviLio.Internal.PInvoke
{
  public abstract class DisposableBasaltObject : IDisposable
  {
    /// <summary>
    /// The native object this wrapper owns.
    /// </summary>
    protected IntPtr ptr;

    private bool disposed;

    public IntPtr RawPtr => ptr;

    ~DisposableBasaltObject()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposed)
        return;
      disposed = true;
      DisposeUnmanaged();
    }

    /// <summary>
    /// Releases the native object. Overrides delete it and then call the base, which clears the pointer.
    /// </summary>
    protected virtual void DisposeUnmanaged()
    {
      ptr = IntPtr.Zero;
    }
  }
}
