/*
 * Exposes the image to show for a line search result as a bindable property.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FindLineResultViewModel : ObservableObject
    {
        #region 成员变量
        FindLineTool Tool;
        #endregion

        #region 构造函数

        /// <summary>
        /// Stores the tool; MainImage starts unset and is assigned by the caller.
        /// </summary>
        public FindLineResultViewModel(FindLineTool tool)
        {
            Tool = tool;
        }
        #endregion

        #region public方法

        #endregion

        #region private方法

        #endregion

        #region 绑定属性

        /// <summary>
        /// 显示图像
        /// </summary>
        public System.Windows.Media.ImageSource MainImage
        {
            get { return GetProperty<System.Windows.Media.ImageSource>(); }
            set { SetProperty<System.Windows.Media.ImageSource>(value); }
        }


        #endregion
    }
}
