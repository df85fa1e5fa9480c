/*
 * Binds the circle-finding tool's settings to a panel. Update reads the tool into bindable
 * properties, most of whose setters push the value back to the tool, and fills the caliper
 * settings view model from the tool's edge model. Four display flags forward their changes through
 * PropertyChageAction with the property name as key, so a listener can toggle overlays. The
 * constructor runs Update before it creates the commands and sets the flags to true.
 */
using System;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.Common;
using BraviLio.Core;
using System.Windows;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FindCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        #region 成员变量

        private FindCircleTool Tool;

        /// <summary>
        /// Caliper settings shown in a sub-panel; this class only fills it in Update and reads
        /// nothing back from it into the tool.
        /// </summary>
        public CaliperToolSetViewModel _CaliperToolSetViewModel;

        #endregion

        #region 构造函数

        public FindCircleToolViewModel(FindCircleTool tool)
        {
            Tool = tool;
            _CaliperToolSetViewModel = new CaliperToolSetViewModel();
            // Update writes into _CaliperToolSetViewModel, so it has to be created first or Update
            // would hit a null reference.
            Update();

            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            // Each assignment also invokes PropertyChageAction when one is set, so all four
            // overlays start enabled.
            ShowALlCalipers = true;
            ShowBestFitCircleArc = true;
            ShowCaliperEdgesFond = true;
            ShowExpectedCircleArc = true;
        }

        public void Update()
        {
            // At least three calipers are enforced; a stored count of 2 shows 3, and because the
            // setter writes back, the tool then holds 3 as well.
            CaliperNumber = Tool.CaliperNumber >= 3 ? Tool.CaliperNumber : 3;
            // A length of zero or less is replaced with the utility minimum, which the setter then
            // writes into the tool.
            SearchLength = Tool.SearchLength > 0 ? Tool.SearchLength : Utility.MinSearchLength;
            ProjectionLength = Tool.ProjectionLength > 0 ? Tool.ProjectionLength : Utility.MinProjectionLength;
            CaliperDirection = Tool.CaliperDirection;
            BeginAngle = Tool.BeginAngle;
            EndAngle = Tool.EndAngle;
            ExpectedRadius = Tool.ExpectedRadius;
            CenterX = Tool.ExpectedCenter.X;
            CenterY = Tool.ExpectedCenter.Y;

            // Width is twice the absolute first edge position, converted by Convert.ToInt32 with
            // round-half-to-even; for example, Position1 of -7.5 gives 15, and 2.25 gives 4.5,
            // which becomes 4.
            _CaliperToolSetViewModel.EdgePairWidth = Convert.ToInt32(Math.Abs(Tool.ExpectedEdgeModel.Position1 * 2)); //存储单位为像素，界面为亚像素，导致显示不对
            // Both edge-type values are derived from the same SingleEdge flag, so they always
            // describe the same choice.
            _CaliperToolSetViewModel.IsSingleEdge = Tool.ExpectedEdgeModel.SingleEdge ? EdgeType.SingleEdge : EdgeType.PairEdge;
            _CaliperToolSetViewModel.IsPairEdge = !Tool.ExpectedEdgeModel.SingleEdge;
            _CaliperToolSetViewModel.FilterHalfSizePixels = Tool.FilterSize;
            _CaliperToolSetViewModel.ContrastThreshold = Tool.ContrastThreshold;
            // Polarities are cast by integer value, so the two enums must number their members the
            // same way.
            _CaliperToolSetViewModel.EdgePolarity0 = (EdgePolarityType)Tool.ExpectedEdgeModel.Polarity1;
            _CaliperToolSetViewModel.EdgePolarity1 = (EdgePolarityType)Tool.ExpectedEdgeModel.Polarity2;
            _CaliperToolSetViewModel.ScoreThreshold = Tool.ScoreThreshold;
        }

        #endregion
        #region public方法

        #endregion

        #region private方法

        #endregion

        #region 绑定属性
        /// <summary>
        /// 显示找到的所有的卡尺
        /// </summary>
        public bool ShowALlCalipers
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                // Each display flag passes its own name as the key, so a listener must match these
                // exact strings.
                PropertyChageAction?.Invoke("ShowALlCalipers", value);
            }
        }

        /// <summary>
        /// 最佳拟合圆
        /// </summary>
        public bool ShowBestFitCircleArc
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowBestFitCircleArc", value);
            }
        }

        /// <summary>
        /// 所有的边
        /// </summary>
        public bool ShowCaliperEdgesFond
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowCaliperEdgesFond", value);
            }
        }

        /// <summary>
        /// 预期圆
        /// </summary>
        public bool ShowExpectedCircleArc
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowExpectedCircleArc", value);
            }
        }

        /// <summary>
        /// 卡尺个数
        /// </summary>
        public int CaliperNumber
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); Tool.CaliperNumber = value; }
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
        /// 圆1当前搜索方向
        /// </summary>
        public En_CaliperProjectionDirection CaliperDirection
        {
            get
            {
                return GetProperty<En_CaliperProjectionDirection>();
            }
            set
            {
                SetProperty<En_CaliperProjectionDirection>(value);
                // Only a real change calls PropertyChageAction and writes the tool; when Update
                // copies in the tool's own direction, the values are equal and nothing is fired.
                if (!Tool.CaliperDirection.Equals(value))
                {
                    PropertyChageAction?.Invoke("CaliperDirection", value);
                    Tool.CaliperDirection = value;
                }
            }
        }

        /// <summary>
        /// 圆心 X
        /// </summary>
        public float CenterX
        {
            get { return GetProperty<float>(); }
            // Writes the coordinate into the tool's ExpectedCenter member directly; CenterY does
            // the same for Y.
            set { SetProperty<float>(value); Tool.ExpectedCenter.X = value; }
        }

        /// <summary>
        /// 圆心 Y
        /// </summary>
        public float CenterY
        {
            get { return GetProperty<float>(); }
            set { SetProperty<float>(value); Tool.ExpectedCenter.Y = value; }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public double ExpectedRadius
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.ExpectedRadius = value; }
        }

        /// <summary>
        /// 开始角度
        /// </summary>
        public double BeginAngle
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.BeginAngle = value; }
        }

        /// <summary>
        /// 结束角度
        /// </summary>
        public double EndAngle
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.EndAngle = value; }
        }

        /// <summary>
        /// 对比度阈值
        /// </summary>
        public float ContrastThreshold
        {
            get
            {
                return GetProperty<float>();
            }
            set
            {
                // Held only on this view model; the tool's thresholds reach the panel through
                // _CaliperToolSetViewModel in Update.
                SetProperty<float>(value);
            }
        }

        /// <summary>
        /// 分数阈值
        /// </summary>
        public float ScoreThreshold
        {
            get
            {
                return GetProperty<float>();
            }
            set
            {
                SetProperty<float>(value);
            }
        }
        #endregion
    }
}
