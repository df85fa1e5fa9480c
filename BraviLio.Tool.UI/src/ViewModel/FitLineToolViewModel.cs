/*
 * Binds the line-fit tool to a panel. Update copies the tool's points into the set view model and
 * copies its distance parameters into properties whose setters write back to the tool. It also
 * rebuilds the distance-type choices from the enum and then selects the tool's current one. Two
 * display flags forward their changes through PropertyChageAction keyed by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FitLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        #region 成员变量

        private FitLineTool Tool;

        public FitLineToolSetViewModel _SetViewModel;

        #endregion

        #region 初始化
        public FitLineToolViewModel(FitLineTool tool)
        {
            Tool = tool;
            _SetViewModel = new FitLineToolSetViewModel();
            // _SetViewModel is created first because Update fills its SetInfoList.
            Update();

            ShowInputPoints = true;
            ShowFittedLines = true;

            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
        }

        public void Update()
        {
            // Cleared so each call replaces the points; the points are only read, and this class
            // writes none back to the tool.
            _SetViewModel.SetInfoList.Clear();
            foreach (var item in Tool.Points)
            {
                _SetViewModel.SetInfoList.Add(new Common.FitLineToolSetInfo()
                {
                    X = item.X,
                    Y = item.Y,
                });
            }
            DistanceParamater = Tool.DistanceParamater;
            RadialPrecision = Tool.RadialPrecision;
            AnglePrecision = Tool.AnglePrecision;

            var tmplist = Enum.GetValues(typeof(En_DistanceTypes)).Cast<En_DistanceTypes>();

            // One entry per enum member, pairing its integer value with its name; for example, a
            // member with value 2 becomes an entry with ID 2.
            DistanceTypeList = tmplist.Select(value => new EnumInfo((int)value, value.ToString())).ToList();
            // Matched by ID; if none matches, FirstOrDefault gives null, and the setter then
            // leaves the tool's distance type unchanged.
            DistanceType = DistanceTypeList.Where(t => t.ID == ((int)Tool.DistanceType)).FirstOrDefault();
        }
        #endregion

        #region 绑定属性

        /// <summary>
        /// Replaced with a new list on every Update; as a plain auto-property it raises no
        /// notification itself.
        /// </summary>
        public List<EnumInfo> DistanceTypeList { get; set; }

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
        /// 显示拟合直线
        /// </summary>
        public bool ShowFittedLines
        {
            get { return GetProperty<bool>(); }
            set
            {
                SetProperty<bool>(value);
                PropertyChageAction?.Invoke("ShowFittedLines", value);

            }
        }

        /// <summary>
        /// 距离算法
        /// </summary>
        public EnumInfo DistanceType
        {
            get
            {
                return GetProperty<EnumInfo>();
            }
            set
            {
                SetProperty<EnumInfo>(value);
                // A null selection is stored in the view model but not written to the tool.
                if (value != null)
                {
                    Tool.DistanceType = (En_DistanceTypes)value.ID;
                }
            }
        }

        /// <summary>
        /// 距离算法参数
        /// </summary>
        public double DistanceParamater
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.DistanceParamater = value; }
        }

        /// <summary>
        /// 径向精度
        /// </summary>
        public double RadialPrecision
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.RadialPrecision = value; }
        }

        /// <summary>
        /// 角度精度
        /// </summary>
        public double AnglePrecision
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); Tool.AnglePrecision = value; }
        }
        #endregion
    }
}
