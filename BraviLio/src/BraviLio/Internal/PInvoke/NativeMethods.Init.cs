/*
 * Declares the native library's setup and teardown calls: initLib and deinitLib return an int,
 * while pcvl_init_lib reports its outcome through a PcvlError passed by reference.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int deinitLib();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int initLib();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void pcvl_init_lib(ref PcvlError error);
    }
}
