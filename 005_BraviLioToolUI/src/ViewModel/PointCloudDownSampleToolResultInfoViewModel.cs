namespace BraviLio.Tool.UI.ViewModel
{
    internal class PointCloudDownSampleToolResultInfoViewModel : Common.WPF.Core.ObservableObject
    {
    }
}
