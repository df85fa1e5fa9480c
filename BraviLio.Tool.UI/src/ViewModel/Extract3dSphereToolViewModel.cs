/*
 * Keeps a settings panel for the 3D sphere extraction tool in step with the tool object. Update
 * copies the tool's values into bindable properties, and each property setter writes its new value
 * straight back to the tool. The extraction method is chosen by index into a two-entry localized
 * list, and that index also decides whether the RANSAC-only fields are shown.
 */
using System.Collections.Generic;
using System.Text;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using System.Windows;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Extract3dSphereToolViewModel : ObservableObjectAction, IDataUpdate
    {
        #region 成员变量

        private Extract3dSphereTool _tool;

        /// <summary>
        /// Display names in index order, with position 0 for RMSE and 1 for RANSAC;
        /// ExtractMethodTypeIndex casts the index straight to the enum, so this order must match
        /// the enum's integer values.
        /// </summary>
        public readonly List<string> ExtractMethodTypeList = new List<string>() { LanguageManage.GetString("Extract3d_RMSE"), LanguageManage.GetString("Extract3d_RANSAC") };

        #endregion

        #region 构造函数

        public Extract3dSphereToolViewModel(Extract3dSphereTool tool)
        {
            _tool = tool;
            // Runs before the commands are created, so the panel starts with the tool's current
            // values; each setter also writes the same value back to the tool.
            Update();
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
        }

        public void Update()
        {
            FixedRadius = _tool.FixedRadius;
            ExtractMethod = _tool.ExtractMethod;
            MaxDistance = _tool.MaxDistance;
            MaxError = _tool.MaxError;
            MaxIter = _tool.MaxIter;
            // Set last so IsRANSAC is worked out from the tool's stored method; for example, a
            // stored method of 1 gives index 1 and makes the RANSAC fields Visible.
            ExtractMethodTypeIndex = (int)_tool.ExtractMethod;
        }

        #endregion

        #region public方法

        #endregion

        #region private方法

        #endregion

        #region 绑定属性

        public Visibility IsRANSAC
        {
            get
            {
                return GetProperty<Visibility>();
            }
            set
            {
                SetProperty<Visibility>(value);
            }
        }
        public int ExtractMethodTypeIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty<int>(value);
                // Reset to Collapsed first, so any index other than 1, including 0 or an
                // out-of-range value, hides the RANSAC fields.
                IsRANSAC = Visibility.Collapsed;
                if (value == 1)
                {
                    IsRANSAC = Visibility.Visible;
                }
                _tool.ExtractMethod = (Extract3dSphereTool.ExtractMethodType)value;
            }
        }

        /// <summary>
        /// 固定半径
        /// </summary>
        public double FixedRadius
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); _tool.FixedRadius = value; }
        }

        /// <summary>
        /// 提取方式
        /// </summary>
        public Extract3dSphereTool.ExtractMethodType ExtractMethod
        {
            get { return GetProperty<Extract3dSphereTool.ExtractMethodType>(); }
            set { SetProperty<Extract3dSphereTool.ExtractMethodType>(value); _tool.ExtractMethod = value; }
        }
        /// <summary>
        /// 最大误差
        /// </summary>
        public double MaxError
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); _tool.MaxError = value; }
        }
        /// <summary>
        /// 迭代最大次数
        /// </summary>
        public long MaxIter
        {
            get { return GetProperty<long>(); }
            set { SetProperty<long>(value); _tool.MaxIter = value; }
        }
        /// <summary>
        /// 最大距离
        /// </summary>
        public double MaxDistance
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); _tool.MaxDistance = value; }
        }
        #endregion
    }
}
