/*
 * Holds the state of a device IP settings dialog: a list of host network interfaces, a list of
 * discovered cameras, the selected camera's MAC address, and three IP-entry sub-models whose text
 * gives the target address, gateway and mask. RefreshNetInterfaceList fills both lists and selects
 * the first entry of each. Selecting a camera through FoundDeviceIndex fills MacAddress from the
 * shared CameraCenter.CamerasList.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BraviLio.Camera;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel;

public class DeviceIPSettingsViewModel : ObservableObject
{
    public int NetInterfaceIndex
    {
        get => GetProperty<int>();
        set => SetProperty(value);
    }

    private int _foundDeviceIndex;

    public int FoundDeviceIndex
    {
        get => _foundDeviceIndex;
        set
        {
            _foundDeviceIndex = value;
            OnPropertyChanged(nameof(FoundDeviceIndex));
            // Out-of-range indexes, such as -1 when the selection is cleared, keep the previous
            // MacAddress. FoundDeviceList is built in the same order as CamerasList, so an index
            // refers to the same camera in both.
            if (value >= 0 && value < CameraCenter.CamerasList.Count)
            {
                MacAddress = CameraCenter.CamerasList[value].iface.netInfo.mac;
            }
        }
    }

    public string MacAddress
    {
        get => GetProperty<string>();
        set => SetProperty(value);
    }

    public string TargetIP => TargetIPViewModel.AddressText;
    public string TargetGate => TargetGateViewModel.AddressText;
    public string TargetMask => TargetMaskViewModel.AddressText;

    public ObservableCollection<NetInterfaceModel> NetInterfaceList = new();
    public ObservableCollection<CameraInfoModel> FoundDeviceList = new();
    public CameraSourceToolViewModel CamSourceViewModel { get; set; }

    public CameraIPControlViewModel TargetIPViewModel = new();
    public CameraIPControlViewModel TargetGateViewModel = new();
    public CameraIPControlViewModel TargetMaskViewModel = new();
    
    public DeviceIPSettings DeviceIPSettings = new();

    public DeviceIPSettingsViewModel()
    {
    }
    
    public async Task RefreshNetInterfaceList()
    {
        DeviceIPSettings.GetNetInterfaceList();
        // With no interfaces found, the method returns without touching either list or either
        // selection.
        if (DeviceIPSettings.InterfaceList != null && DeviceIPSettings.InterfaceList.Count > 0)
        {
            int num = DeviceIPSettings.InterfaceList.Count;
            NetInterfaceList.Clear();
            for (int i = 0; i < num; i++)
            {
                NetInterfaceModel item = new NetInterfaceModel();
                var iface = DeviceIPSettings.InterfaceList[i];
                item.ShowName = iface.name + " - " + iface.netInfo.ip;
                item.Index = i;
                NetInterfaceList.Add(item);
            }

            NetInterfaceIndex = 0;
            // Enumeration runs on the thread pool. The await resumes on the caller's context, so a
            // UI-thread caller updates the collections below on that thread.
            CameraCenter.CamerasList = await Task.Run(() => CameraSingle.RefreshCamerasInfo(false));
            // With no cameras found, FoundDeviceList and FoundDeviceIndex keep their earlier
            // values.
            if (CameraCenter.CamerasList.Count <= 0) return;
            FoundDeviceList.Clear();
            for (int i = 0; i < CameraCenter.CamerasList.Count; i++)
            {
                FoundDeviceList.Add(new CameraInfoModel {ID = CameraCenter.CamerasList[i].id, Data = CameraCenter.CamerasList[i]});
            }

            // Setting the index here also fills MacAddress from the first camera through the
            // property setter.
            FoundDeviceIndex = 0;
        }
    }
}
