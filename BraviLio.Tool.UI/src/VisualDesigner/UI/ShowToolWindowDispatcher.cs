/*
 * Handles the Click of a ShowToolWindowButton in the built HMI: the result control the button
 * keeps in Tag (made when its Tool was bound) is shown in a window owned by ParentWindow, the
 * preview window. A control already shown brings its window to the front; closing the window
 * frees the control so the button can show it again.
 */
using System.Windows;
using BraviLio.Common.WPF.Runtime.WPF.Attributes;
using BraviLio.Common.WPF.Runtime.WPF.Events;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    [EventDispatcher]
    public class ShowToolWindowDispatcher : EventDispatcher
    {
        private DesignerControl mainWindow;

        public Window ParentWindow { get; set; }

        public ShowToolWindowDispatcher(DesignerControl mainWindow) {
            this.mainWindow = mainWindow;
        }

        public override void Dispatch(object sender, RoutedEventArgs e) {
            if (sender is not ShowToolWindowButton button || button.Tag is not BaseResultControl resultControl) return;

            if (resultControl.Parent is Window shown) {
                shown.Activate();
                return;
            }

            var window = new Window {
                Title = button.Tool?.Name,
                Content = resultControl,
                Owner = ParentWindow,
                Width = ToolWindowSize.WindowWidth,
                Height = ToolWindowSize.WindowHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.Closed += (s, args) => window.Content = null;
            window.Show();
            resultControl.UpdateResultImage();
            resultControl.UpdateResultInfo();
        }
    }
}
