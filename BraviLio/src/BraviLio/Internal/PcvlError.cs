/*
 * The error record every native call fills, its code constants, and the licence record returned by
 * get_license_info. The C mirror of every layout is stubs/BasaltExtern/src/types.h.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  /// <summary>
  /// Native error record, passed by ref. errorCode 0 means success. msg is a C char*: native code
  /// allocates it with malloc, and the marshaller copies it into a string and frees it.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct PcvlError
  {
    public int errorCode;
    [MarshalAs(UnmanagedType.LPStr)]
    public string msg;

    public PcvlError()
    {
      errorCode = 0;
      msg = null;
    }
  }

  /// <summary>
  /// Error codes found in PcvlError.errorCode.
  /// </summary>
  public static class PcvlErrorCode
  {
    public const int PCVL_ERR_OK = 0;
  }

  /// <summary>
  /// Licence record returned by value from native get_license_info: status is 0 for a valid
  /// licence, and expireTime is the expiry as seconds since 1970-01-01 UTC.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct LicenseInfo
  {
    public int status;
    public long expireTime;
  }
}
