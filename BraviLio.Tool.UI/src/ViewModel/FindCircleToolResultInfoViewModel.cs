/*
 * Holds the values shown after a circle search: the fitted center and radius as bindable
 * properties, plus a collection of per-point rows that a result table can list.
 */
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FindCircleToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// 圆心X坐标
        /// </summary>
        public double CenterX
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 圆心Y坐标
        /// </summary>
        public double CenterY
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// 圆半径
        /// </summary>
        public double Radius
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        /// <summary>
        /// A public field rather than a property, created empty; callers fill it with one row per
        /// found point.
        /// </summary>
        public ObservableCollection<FindCircleResultModel> Results = new ObservableCollection<FindCircleResultModel>();
    }

    /// <summary>
    /// Plain row data with auto-properties only, so changing a value after the row is in Results
    /// raises no notification from this class.
    /// </summary>
    public class FindCircleResultModel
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
