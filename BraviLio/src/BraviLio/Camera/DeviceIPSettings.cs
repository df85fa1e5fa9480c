/*
 * Reads the network interface list and forces IP settings on a device identified by id and mac
 * through the native library. GetNetInterfaceList reuses one native vector and replaces
 * InterfaceList only when the call returns 0; otherwise InterfaceList keeps its earlier value or
 * stays null.
 */
using System.Collections.Generic;
using System.Linq;
using BraviLio.Internal.PInvoke;
using BraviLio.Internal;

namespace BraviLio.Camera
{
    public class DeviceIPSettings
    {
        public List<VisionDeviceInterfaceInfo> InterfaceList;
        public VectorOfInterfaceInfo interfaceInfoVec = new VectorOfInterfaceInfo();

        public int GetNetInterfaceList()
        {
            int resl = NativeMethods.DeviceIPSettings_GetNetInterfaceList(interfaceInfoVec.RawPtr);
            if (resl != 0)
            {
                return resl;
            }
            VisionDeviceInterfaceInfo[] intfInfoArray = interfaceInfoVec.ToArray();
            InterfaceList = new List<VisionDeviceInterfaceInfo>(intfInfoArray);
            return 0;
        }
        public int ForceIPSetting(string id , string mac, string newIP, string newNetmask, string newGateway, bool isDynamic)
        {
            return NativeMethods.DeviceIPSettings_ForceDeviceIP(id, mac, newIP, newNetmask, newGateway, isDynamic);
        }
    }
}
