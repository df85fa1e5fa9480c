/*
 * Starts the designer control's BasaltToolBlock through RunAsync whenever the routed event fires,
 * and ignores the event if no tool block is set.
 */
using System.Windows;
using BraviLio.Common.WPF.Runtime.WPF.Attributes;
using BraviLio.Common.WPF.Runtime.WPF.Events;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    [EventDispatcher]
    public class BasaltRunTaskDispatcher : EventDispatcher
    {
        /// <summary>
        /// Kept from construction so each dispatch reads whichever tool block is current at event
        /// time.
        /// </summary>
        private DesignerControl mainWindow;

        public BasaltRunTaskDispatcher(DesignerControl mainWindow) {
            this.mainWindow = mainWindow;
        }

        public override void Dispatch(object sender, RoutedEventArgs e) {
            mainWindow.BasaltToolBlock?.RunAsync();
        }
    }
}
