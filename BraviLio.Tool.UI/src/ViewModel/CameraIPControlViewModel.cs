/*
 * Holds the address as one plain string; nothing here parses it or checks that it is
 * dotted-decimal.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// IP 地址输入：点分十进制文本
    /// </summary>
    public class CameraIPControlViewModel : ObservableObject
    {
        public string AddressText
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
    }
}
