/*
 * Holds sent messages as an observable string list, so a bound view updates as entries are added.
 */
using System.Collections.ObjectModel;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class TcpToolResultViewModel: ObservableObject
    {
        public ObservableCollection<string> SendMessageList = new ObservableCollection<string>();
        
        public TcpToolResultViewModel()
        {
        }
    }
}
