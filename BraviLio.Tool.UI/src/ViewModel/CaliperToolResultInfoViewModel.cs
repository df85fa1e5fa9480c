/*
 * Holds caliper results for display as plain row records. The info view model owns an
 * ObservableCollection that announces rows being added or removed. CaliperToolResultModel
 * properties raise no change notifications, so editing a row in place is not announced.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Tool.UI.Properties;
    using System.Collections.ObjectModel;
    public class CaliperToolResultInfoViewModel : ObservableObject
    {
        public ObservableCollection<CaliperToolResultModel> Results = new ObservableCollection<CaliperToolResultModel>();

        public CaliperToolResultInfoViewModel()
        {
        }

    }

    public class CaliperToolResultModel
    {
        public int ID { get; set; }
        public double Score { get; set; }
        public double Scores0 { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Contrast { get; set; }
    }

}
