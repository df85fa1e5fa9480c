/*
 * Shows the caller's tool collection in a tree and turns a left or middle press on a leaf into a
 * drag source: the pressed tool's view model travels under the key "ToolBoxViewModel" and this
 * control under "Object", with Link as the only allowed effect. Presses on parent entries only
 * toggle their expansion.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Studio.ViewModel;

namespace BraviLio.Studio
{
    /// <summary>
    /// ToolBoxControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBoxControl : UserControl
    {
        #region 字段
        /// <summary>
        /// 工具列表.
        /// </summary>
        ObservableCollection<ToolBoxViewModel> ToolList;
        #endregion 字段

        /// <summary>
        /// 构造.
        /// </summary>
        public ToolBoxControl(ObservableCollection<ToolBoxViewModel> ToolList)
        {
            this.InitializeComponent();
            // The collection is held by reference, so items the owner adds or removes later appear
            // in the tree through ObservableCollection change notifications.
            this.ToolList = ToolList;

            this.InitTools();
        }

        #region 方法.

        /// <summary>
        /// 初始化TreeView工具列表.
        /// </summary>
        private void InitTools()
        {
            this.ToolsTreeView.ItemsSource = ToolList;
        }

        #endregion 方法.

        #region 事件响应方法
        /// <summary>
        /// 拖放到节点，执行拖放操作.
        /// </summary>
        private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left or middle press is handled, so that no drag starts from any other button.
            if (e.ChangedButton != MouseButton.Left && e.ChangedButton != MouseButton.Middle)
                return;

            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                ToolBoxViewModel item = element.DataContext as ToolBoxViewModel;
                if (item != null)
                {
                    // Parent entries never start a drag; marking the event handled stops it from
                    // travelling on to the tree, so this toggle alone drives expansion.
                    if (item.IsParent)
                    {
                        item.IsExpanded = !item.IsExpanded;
                        e.Handled = true;
                        return;
                    }
                    DataObject data = new DataObject();
                    data.SetData("ToolBoxViewModel", item);
                    data.SetData("Object", this);
                    DragDrop.DoDragDrop(this, data, DragDropEffects.Link);
                }
            }
        }
        #endregion 事件响应方法
    }
}
