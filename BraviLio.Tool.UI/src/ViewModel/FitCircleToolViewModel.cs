/*
 * Binds the circle-fit tool to a panel. Update copies the tool's input points into the point list
 * of a set view model, and two display flags forward their changes through PropertyChageAction
 * keyed by name.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FitCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        #region 成员变量

        private FitCircleTool Tool;

        public FitLineToolSetViewModel _SetViewModel;

        #endregion

        #region 初始化
        public FitCircleToolViewModel(FitCircleTool tool)
        {
            Tool = tool;
            // Created before Update, which fills its SetInfoList.
            _SetViewModel = new FitLineToolSetViewModel();
            Update();

            ShowInputPoints = true;
            ShowFittedCircle = true;
        }

        public void Update()
        {
            // The list is cleared first, so repeated calls replace the points rather than append
            // to them; the points are only read here, and nothing is written back to the tool.
            _SetViewModel.SetInfoList.Clear();
            foreach (var item in Tool.Points)
            {
                _SetViewModel.SetInfoList.Add(new Common.FitLineToolSetInfo()
                {
                    X = item.X,
                    Y = item.Y,
                });
            }
        }
        #endregion

        #region 绑定属性

        /// <summary>
        /// 显示拟合点集
        /// </summary>
        public bool ShowInputPoints
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowInputPoints", value);

            }
        }

        /// <summary>
        /// 显示拟合圆
        /// </summary>
        public bool ShowFittedCircle
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowFittedCircle", value);

            }
        }
        #endregion
    }
}
