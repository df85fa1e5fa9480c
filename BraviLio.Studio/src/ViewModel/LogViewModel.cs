/*
 * Holds one log line: its time as text and its message, both stored through ObservableObject's
 * property helpers.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Studio.ViewModel
{
    public class LogViewModel : ObservableObject
    {
        public string TimeStr { get => GetProperty<string>(); set => SetProperty(value); }

        public string Info { get => GetProperty<string>(); set => SetProperty(value); }
    }
}
