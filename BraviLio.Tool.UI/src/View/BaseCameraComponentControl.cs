/*
 * Base for camera component panels: the constructor hooks Loaded so that, each time the control
 * loads, RefreshFeautresCallback builds the parameter controls. A view model given to the
 * constructor becomes both ViewModel and DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 相机组件（设备、深度、彩色、红外、激光）参数面板的基类。
    /// 派生类把放参数控件的面板赋给 RootPanel；加载后调用 RefreshFeautresCallback 生成参数控件。
    /// </summary>
    public class BaseCameraComponentControl : UserControl
    {
        public static readonly DependencyProperty ExpanderBackgroundProperty =
            DependencyProperty.Register("ExpanderBackground", typeof(Brush), typeof(BaseCameraComponentControl), new PropertyMetadata(Brushes.Transparent));

        public BaseCameraComponentControl()
        {
            // The callback is read at load time, so it may be assigned after construction; a null
            // callback is skipped.
            Loaded += (sender, e) => RefreshFeautresCallback?.Invoke(this);
        }

        /// <summary>
        /// ViewModel is get-only, so only this constructor sets it; the parameterless one leaves it
        /// null.
        /// </summary>
        public BaseCameraComponentControl(BaseCameraComponentPanelViewModel model) : this()
        {
            ViewModel = model;
            DataContext = model;
        }

        public BaseCameraComponentPanelViewModel ViewModel { get; }

        /// <summary>
        /// 放参数控件的面板
        /// </summary>
        public Panel RootPanel { get; set; }

        /// <summary>
        /// 生成本组件的参数控件
        /// </summary>
        public Action<BaseCameraComponentControl> RefreshFeautresCallback { get; set; }

        public Brush ExpanderBackground
        {
            get { return (Brush)GetValue(ExpanderBackgroundProperty); }
            set { SetValue(ExpanderBackgroundProperty, value); }
        }
    }
}
