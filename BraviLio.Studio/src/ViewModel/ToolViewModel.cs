/*
 * Holds one row of the Immediate (property) panel: the tool, the pin, the pin's type and its
 * value as text, all stored through ObservableObject's property helpers.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Studio.ViewModel
{
    public class ToolViewModel : ObservableObject
    {
        public string ToolName { get => GetProperty<string>(); set => SetProperty(value); }

        public string PinName { get => GetProperty<string>(); set => SetProperty(value); }

        public string PinType { get => GetProperty<string>(); set => SetProperty(value); }

        public string PinValue { get => GetProperty<string>(); set => SetProperty(value); }
    }
}
