/*
 * Declares the license calls. They read a LicenseInfo struct returned by value from an ANSI
 * license string, get a machine fingerprint string, and check a license with the outcome written
 * into a PcvlError.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LicenseInfo get_license_info([MarshalAs(UnmanagedType.LPStr)] string license);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        internal static extern string get_machine_fingerprint();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pcvl_check_license([MarshalAs(UnmanagedType.LPStr)] string license, ref PcvlError error);
    }
}
