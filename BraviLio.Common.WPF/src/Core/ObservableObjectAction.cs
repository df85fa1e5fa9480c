/*
 * Base view model that adds three routed command properties, stored through the inherited
 * GetProperty and SetProperty, plus a public callback field.
 */
using BraviLio.Common.WPF.Core;
using System;
using System.Windows.Input;

namespace BraviLio.Common.WPF.Core
{
    /// <summary>
    /// 可观察对象的进阶
    /// 实现了一些通用的属性和命令功能
    /// </summary>
    public abstract class ObservableObjectAction : ObservableObject
    {

        public Action<string,object> PropertyChageAction;

        #region 命令

        /// <summary>
        /// 新建命令
        /// </summary>
        public RoutedCommand AddCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// 删除命令
        /// </summary>
        public RoutedCommand SubCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty(value); }

        }

        /// <summary>
        /// Command for generic button clicks, held the same way as AddCommand and SubCommand.
        /// </summary>
        public RoutedCommand ButtonClickCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty(value); }

        }
        #endregion
    }
}
