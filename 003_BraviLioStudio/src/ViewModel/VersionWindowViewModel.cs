/*
 * Data context of the version (About) window.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Studio.ViewModel
{
    public class VersionWindowViewModel : ObservableObject
    {
        public VersionWindowViewModel()
        {
        }
    }
}
