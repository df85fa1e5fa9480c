/*
 * Observable model pairing ShowName with Index; these auto-properties raise no change
 * notifications.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI
{
    public class NetInterfaceModel : ObservableObject
    {
        public string ShowName { get; set; }

        public int Index { get; set; }
    }
}
