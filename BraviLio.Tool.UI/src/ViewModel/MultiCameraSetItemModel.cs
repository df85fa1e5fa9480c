/*
 * Plain data holder with no logic of its own. Each of its three values is read and written only
 * through ObservableObject's GetProperty and SetProperty.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 多相机设置中的一台相机：序列号、所选通道及其相机工具（未连接时为 null）
    /// </summary>
    public class MultiCameraSetItemModel : ObservableObject
    {
        public string CameraSN
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public int SelectedChannelIndex
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }

        public CameraSourceTool CameraTool
        {
            get => GetProperty<CameraSourceTool>();
            set => SetProperty(value);
        }
    }
}
