/*
 * Holds one bindable Distance value, stored through the GetProperty and SetProperty of
 * ObservableObject.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dPlane3dToolResultInfoViewModel: ObservableObject
    {
      
        public double Distance
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
    }
}
