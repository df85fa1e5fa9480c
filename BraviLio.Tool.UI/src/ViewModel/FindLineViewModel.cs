/*
 * Binds the line-finding tool's settings to a panel. Update copies the tool's caliper count,
 * region sizes, search direction and segment end points into bindable properties whose setters
 * write back to the tool. It then fills the caliper settings view model from the tool. Four
 * display flags forward their changes through PropertyChageAction keyed by property name, and the
 * constructor runs Update before it creates the commands and sets those flags to true.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool.Common;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FindLineViewModel : ObservableObjectAction, IDataUpdate
    {
        #region 成员变量

        private FindLineTool Tool;

        public CaliperToolSetViewModel _CaliperToolSetViewModel;

        #endregion

        #region 初始化
        public FindLineViewModel(FindLineTool tool)
        {
            Tool = tool;
            // Must exist before Update, which writes the edge and threshold settings into it.
            _CaliperToolSetViewModel = new CaliperToolSetViewModel();
            Update();

            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            // Each assignment invokes PropertyChageAction when one is set, so all four overlays
            // start enabled.
            ShowAllCaliperS = true;
            ShowBestFitLineSegment = true;
            ShowCliperEdgeFond = true;
            ShowExpectedLineSegment = true;
        }

        public void Update()
        {
            //卡尺个数
            CaliperNum = Tool.CaliperNum;

            //卡尺区域长度
            SearchLength = Tool.SearchLength > 0 ? Tool.SearchLength : Utility.MinSearchLength;
            //卡尺区域宽度
            ProjectionLength = Tool.ProjectionLength > 0 ? Tool.ProjectionLength : Utility.MinProjectionLength;
            //当前搜索方向
            SearchDirection = Tool.SearchDirection;
            // Each setter writes its coordinate into the tool's StartPoint or EndPoint member, so
            // the value read here goes straight back to the tool.
            StartX = Tool.StartPoint.X;
            StartY = Tool.StartPoint.Y;
            EndX = Tool.EndPoint.X;
            EndY = Tool.EndPoint.Y;

            // Width is copied as stored, with no scaling.
            _CaliperToolSetViewModel.EdgePairWidth =  Tool.EdgePairWidth;
            // Both edge-type values come from SingleEdge, so IsSingleEdge and IsPairEdge always
            // describe the same choice.
            _CaliperToolSetViewModel.IsSingleEdge = Tool.ExpectedEdgeModel.SingleEdge ? EdgeType.SingleEdge : EdgeType.PairEdge;
            _CaliperToolSetViewModel.IsPairEdge = !Tool.ExpectedEdgeModel.SingleEdge;
            _CaliperToolSetViewModel.FilterHalfSizePixels = Tool.FilterSize;
            _CaliperToolSetViewModel.ContrastThreshold = Tool.ContrastThreshold;
            // Polarities are cast by integer value, so the two enums must number their members
            // alike.
            _CaliperToolSetViewModel.EdgePolarity0 = (EdgePolarityType)Tool.ExpectedEdgeModel.Polarity1;
            _CaliperToolSetViewModel.EdgePolarity1 = (EdgePolarityType)Tool.ExpectedEdgeModel.Polarity2;
            _CaliperToolSetViewModel.ScoreThreshold = Tool.ScoreThreshold;
        }
        #endregion

        #region 绑定属性
        /// <summary>
        /// Update copies this from the tool unchanged, with no lower bound, and the setter writes
        /// any value back to the tool.
        /// </summary>
        public int CaliperNum
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); Tool.CaliperNum = value; }
        }

        /// <summary>
        /// 投影区域长度
        /// </summary>
        public double SearchLength
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.SearchLength = value; }
        }

        /// <summary>
        /// 投影区域宽度
        /// </summary>
        public double ProjectionLength
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.ProjectionLength = value; }
        }

        /// <summary>
        /// 当前搜索方向
        /// </summary>
        public int SearchDirection
        {
            get { return GetProperty<int>(); }
            // The direction is an int here and is written back to the tool unchanged; no range is
            // checked.
            set { SetProperty<int>(value); Tool.SearchDirection = value; }
        }

        public double StartX
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.StartPoint.X = value; }
        }

        public double StartY
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.StartPoint.Y = value; }
        }

        public double EndX
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.EndPoint.X = value; }
        }

        public double EndY
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.EndPoint.Y = value; }
        }

        /// <summary>
        /// 对比度阈值
        /// </summary>
        public double ContrastThreshold
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                // Kept only on this view model; Update sends the tool's threshold to
                // _CaliperToolSetViewModel instead.
                SetProperty<double>(value);
            }
        }

        /// <summary>
        /// 分数阈值
        /// </summary>
        public double ScoreThreshold
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public bool ShowAllCaliperS
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                // The key is the property's own name, spelling included, so a listener must match
                // it exactly.
                PropertyChageAction?.Invoke("ShowAllCaliperS", value);
            }
        }

        public bool ShowBestFitLineSegment
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowBestFitLineSegment", value);
            }
        }

        public bool ShowCliperEdgeFond
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowCliperEdgeFond", value);
            }
        }

        public bool ShowExpectedLineSegment
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowExpectedLineSegment", value);
            }
        }
        #endregion
    }
}
