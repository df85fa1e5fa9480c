/*
 * A view model for assembly settings, holding a bindable list of assembly strings and a routed
 * command that the constructor creates; the list starts empty.
 */
using System.Collections.ObjectModel;
using System.Runtime.Loader;
using System.Windows;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CSharpScriptAssemablySetViewModel : ObservableObject
    {
        /// <summary>
        /// This is a public field rather than a notifying property, so only changes to its items
        /// reach bindings.
        /// </summary>
        public ObservableCollection<string> AssemblyList = new ObservableCollection<string>();

        public CSharpScriptAssemablySetViewModel()
        {
            ButtonClickCommand = new RoutedCommand();
        }

        public RoutedCommand ButtonClickCommand { get => GetProperty<RoutedCommand>(); set => SetProperty(value); }
    }

}
