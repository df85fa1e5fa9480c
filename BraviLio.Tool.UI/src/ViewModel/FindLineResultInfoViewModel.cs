/*
 * Holds the values shown after a line search: the result point and angle as bindable properties,
 * plus a collection of per-point rows for a result table.
 */
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FindLineResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// 中心X
        /// </summary>
        public double ResultX
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 中心Y
        /// </summary>
        public double ResultY
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 角度
        /// </summary>
        public double ResultAngle
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// A public field created empty; callers add one FindLineResultModel per found point.
        /// </summary>
        public ObservableCollection<FindLineResultModel> Results = new ObservableCollection<FindLineResultModel>();
    }

    /// <summary>
    /// Plain row data with auto-properties and no change notification, so edits made after a row is
    /// in Results are not announced by this class.
    /// </summary>
    public class FindLineResultModel
    {
        //序号
        public int ID
        {
            get;set;
        }

        //是否参与拟合
        public string IsUsed
        {
            get; set;
        }

        //分数  用于拟合
        public double Score
        {
            get; set;
        }

        //分数  用于显示
        public double Scores0
        {
            get;
            set;
        }

        //坐标点
        public double X
        {
            get; set;
        }

        public double Y
        {
            get; set;
        }

        //对比度
        public double Contrast
        {
            get; set;
        }
    }
}
