/*
 * Holds received messages as an observable string list for a TCP result view and has no other
 * state.
 */
using System.Collections.ObjectModel;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class TcpToolResultInfoViewModel : ObservableObject
    {
        public ObservableCollection<string> ReceiveMessageList = new ObservableCollection<string>();
        public TcpToolResultInfoViewModel()
        {
            
        }
    }
}
