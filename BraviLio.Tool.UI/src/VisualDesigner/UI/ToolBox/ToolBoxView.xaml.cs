/*
 * Hosts the toolbox tree and turns gestures on it into drag-and-drop or an event for the host. The
 * view creates its own ToolBoxViewModel as DataContext and attaches a DragListener to itself. When
 * a drag starts it copies the selected ToolboxNode as drag data. A left press on a tree item whose
 * DataContext is a ToolboxNode is forwarded through ItemMouseDoubleClickEvent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Core;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ToolBox
{
    /// <summary>
    /// ToolBox.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBoxVIew : UserControl
    {
        public ToolBoxVIew()
        {
            this.ViewModel = new UI.ToolBox.ToolBoxViewModel();
            InitializeComponent();
            this.DataContext = ViewModel;
            // The listener is not stored; it stays reachable through the handlers it registered on
            // this control.
            var toolboxTreeViewDragListener = new UI.ToolBox.DragListener(this);
            toolboxTreeViewDragListener.DragStarted += ToolboxView_DragStarted;
        }

        public ToolBoxViewModel ViewModel { get; }
        public event MouseButtonEventHandler ItemMouseDoubleClickEvent;

        private void ToolboxView_DragStarted(object sender, MouseButtonEventArgs e)
        {
            Log.LogEventEnter("", "ToolboxView_DragStarted");

            if (ToolboxTreeView.SelectedItem != null)
            {
                var toolNode = ToolboxTreeView.SelectedItem as ToolboxNode;
                if (toolNode == null)
                {
                    return;
                }
                if (ViewModel.Providers == null)
                {
                    return;
                }

                // DoDragDrop blocks until the drop ends, so the debug log runs afterwards. Nothing
                // is dragged when the selection is not a ToolboxNode or Providers is null.
                DragDrop.DoDragDrop(this, toolNode, DragDropEffects.Copy);
                Log.LogShow("ToolboxView_DragStarted:Tool is " + toolNode.Name, LogLevel.Debug);
            }

            Log.LogEventLeave("", "ToolboxView_DragStarted");
        }

        private void MenuItem_Click(object sender, MouseButtonEventArgs e)
        {
            Log.LogEventEnter("", "MenuItem_Click");
            if (e.ChangedButton == MouseButton.Left)
            {
                var selectItem = sender as TreeViewItem;
                if (selectItem != null)
                {
                    var toolNode = selectItem.DataContext as ToolboxNode;
                    if (toolNode != null)
                    {
                        // Raised and logged only when a host has subscribed; the original sender
                        // and arguments are passed through.
                        if (ItemMouseDoubleClickEvent != null)
                        {
                            ItemMouseDoubleClickEvent(sender, e);
                            Log.LogShow("ToolboxView_ToolItemMouseDoubleClick:Tool is " + toolNode.Name, LogLevel.Debug);
                        }
                    }
                }
            }
            Log.LogEventLeave("", "MenuItem_Click");
        }
    }
}
