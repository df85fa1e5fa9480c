/*
 * Holds a name and a width and height as change-notified properties for result display; each
 * property only stores through GetProperty/SetProperty, with no checks and no tool behind it.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageLoadToolResultInfoViewModel : ObservableObject
    {
        public string Name
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public double Width
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double Height
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }
    }
}
