/*
 * Gives a control its starting size and look according to its runtime type, and leaves types with
 * no case unchanged. Sizes are in WPF device-independent units.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;
namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    public class BasaltFrameworkElementFactory : BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel.FrameworkElementFactory
    {
        protected override void SetupElement(FrameworkElement el) {
            // Cases are tested top to bottom, so a control deriving from a listed type takes the
            // first case that matches, not a later and more specific one.
            switch (el) {
                case Button button: {
                        button.Width = 90;
                        button.Height = 30;
                        button.Content = "Button";
                        break;
                    }
                case Label label: {
                        label.Width = 90;
                        label.Height = 30;
                        label.Content = "Label";
                        label.Background = Brushes.White;
                        break;
                    }
                // The combo box gets only a size, with no items or text.
                case ComboBox comboBox: {
                        comboBox.Width = 100;
                        comboBox.Height = 100;
                        break;
                    }
                // The text box is narrower than the button and the label, 50 against 90, at the
                // same height of 30.
                case TextBox textBox: {
                        textBox.Width = 50;
                        textBox.Height = 30;
                        textBox.Text = "TextBox";
                        break;
                    }
                // ResultControl, ImageDisplayControl and PointCloudDisplayControl share one frame,
                // a transparent background with a one-unit dark gray border, and differ only in
                // size.
                case ResultControl resultControl: {
                        resultControl.Width = 200;
                        resultControl.Height = 200;
                        resultControl.BorderThickness = new Thickness(1);
                        resultControl.Background = Brushes.Transparent;
                        resultControl.BorderBrush = Brushes.DarkGray;
                        break;
                    }
                case BraviLio.Common.WPF.Resources.Control.ImageDisplayControl imageDisplayControl: {
                        imageDisplayControl.Width = 300;
                        imageDisplayControl.Height = 200;
                        imageDisplayControl.BorderThickness = new Thickness(1);
                        imageDisplayControl.Background = Brushes.Transparent;
                        imageDisplayControl.BorderBrush = Brushes.DarkGray;
                        break;
                    }
                // The lamp is the only control here whose color is set through Foreground rather
                // than Background.
                case BoolLampControl boolLampControl: {
                        boolLampControl.Width = 50;
                        boolLampControl.Height = 50;
                        boolLampControl.Foreground = Brushes.Red;
                        break;
                    }
                // The point cloud view gets the largest default, 420 by 300, against 300 by 200
                // for the image display.
                case PointCloudDisplayControl pointCloudDisplayControl: {
                        pointCloudDisplayControl.Width = 420;
                        pointCloudDisplayControl.Height = 300;
                        pointCloudDisplayControl.BorderThickness = new Thickness(1);
                        pointCloudDisplayControl.Background = Brushes.Transparent;
                        pointCloudDisplayControl.BorderBrush = Brushes.DarkGray;
                        break;
                    }
            }
        }
    }
}
