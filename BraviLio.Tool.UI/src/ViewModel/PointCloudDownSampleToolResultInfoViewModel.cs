/*
 * Declares an empty bindable class that adds nothing to ObservableObject.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    internal class PointCloudDownSampleToolResultInfoViewModel : BraviLio.Common.WPF.Core.ObservableObject
    {
    }
}
