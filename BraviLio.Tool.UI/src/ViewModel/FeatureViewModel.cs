/*
 * Base view model for one camera parameter. It pairs the parameter's FeatureInfo with the camera
 * tool it belongs to and an Enabled flag. It has no logic of its own: each value is read and
 * written only through ObservableObject's GetProperty and SetProperty.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 相机参数（Feature）视图模型基类：参数信息及其所属的相机工具
    /// </summary>
    public class FeatureViewModel : ObservableObject
    {
        /// <summary>
        /// Virtual so a derived parameter view can change how the info is read or stored.
        /// </summary>
        public virtual FeatureInfo FeatureInfo
        {
            get => GetProperty<FeatureInfo>();
            set => SetProperty(value);
        }

        public CameraSourceTool CameraTool
        {
            get => GetProperty<CameraSourceTool>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 参数控件是否可用（运行中不可写的参数在采集时禁用）
        /// </summary>
        public bool Enabled
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }
    }
}
