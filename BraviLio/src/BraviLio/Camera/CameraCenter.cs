/*
 * Keeps process-wide native library state. InitLib sets LibInited only when the native call
 * returns 0, while DeinitLib clears it whatever the call returns.
 */
using System.Collections.Generic;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.Camera
{
    public  class CameraCenter
    {
        public static bool LibInited { get; set; } = false;
        public static List<VisionDeviceBaseInfo> CamerasList = new List<VisionDeviceBaseInfo>();
        public static int InitLib()
        {
            int ret = NativeMethods.initLib();
            LibInited = ret == 0;
            return ret;
        }
        public static int DeinitLib()
        {
            var ret= NativeMethods.deinitLib();
            LibInited = false;
            return ret;
        }

        /// <summary>
        /// Splits a packed word. plat keeps the top byte unshifted, width is bits 12–23 and height
        /// is bits 0–11, so 0x500400 gives 1280 by 1024.
        /// </summary>
        public static void getResoultion(int v, out int plat, out int width, out int height)
        {
            plat = (int)(v & 0xff000000);
            int r = (int)(v & 0xffffff);
            height = r & 0x0fff;
            width = r >> 12;
        }
    }
}
