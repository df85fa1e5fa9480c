/*
 * A button that, whenever its Tool property receives a tool, builds that tool's result control
 * with a new DefaultResultControlFactory and keeps the control in Tag.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI.Controls
{
    public class ShowToolWindowButton : Button
    {
        public static readonly DependencyProperty ToolProperty =
            DependencyProperty.Register("Tool", typeof(ITool), typeof(ShowToolWindowButton),
                new PropertyMetadata(null, OnToolPropertyChanged));
        public ITool Tool
        {
            get => (ITool)GetValue(ToolProperty);
            set => SetValue(ToolProperty, value);
        }
        private static void OnToolPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ShowToolWindowButton)d;
            var tool = e.NewValue as ITool;
            // A null tool, or a factory that returns nothing, leaves Tag holding whatever it held
            // before.
            if (tool != null)
            {
                var window = new DefaultResultControlFactory().GetResultControl(tool);
                if (window != null)
                {
                    button.Tag = window;
                }
            }
        }
        public ShowToolWindowButton()
        {
            // The class name is shown as the caption unless Content is set elsewhere.
            Content = "ShowToolWindowButton";
        }
    }
}
