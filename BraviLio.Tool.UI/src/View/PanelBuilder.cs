/*
 * Shared by the tool windows that build their settings panel in code (hand-eye calibration,
 * multi-camera calibration and merge): a caption and a text box bound to a view-model property.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace BraviLio.Tool.UI.View
{
    internal static class PanelBuilder
    {
        internal static void AddTextBox(Panel panel, string path)
        {
            panel.Children.Add(new TextBlock { Text = path });
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, new Binding(path));
            panel.Children.Add(textBox);
        }
    }
}
