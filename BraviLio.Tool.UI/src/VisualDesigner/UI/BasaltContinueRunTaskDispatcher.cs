/*
 * Routed-event handler that starts or stops continuous running of the designer's tool block, and
 * does nothing when no tool block is loaded.
 */
using System.Windows;
using BraviLio.Common.WPF.Runtime.WPF.Attributes;
using BraviLio.Common.WPF.Runtime.WPF.Events;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    [EventDispatcher]
    public class BasaltContinueRunTaskDispatcher : EventDispatcher
    {
        private DesignerControl mainWindow;

        public BasaltContinueRunTaskDispatcher(DesignerControl mainWindow) {
            this.mainWindow = mainWindow;
        }

        public override void Dispatch(object sender, RoutedEventArgs e) {
            // The task is not awaited, so the handler returns while the loop keeps going.
            mainWindow.BasaltToolBlock?.ContinueRunAsync();
        }
    }
}
