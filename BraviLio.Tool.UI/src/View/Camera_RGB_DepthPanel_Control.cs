/*
 * Shows a single combo box listing every EnRGBDepthAlignOutputType value. Its selection binds to
 * RegistrationType on the view model through the DataContext, so picking an item writes the choice
 * back.
 */
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 彩色与深度对齐方式的选择
    /// </summary>
    public class Camera_RGB_DepthPanel_Control : UserControl
    {
        public Camera_RGB_DepthPanel_Control(Camera_RGB_DepthPanel_ViewModel model)
        {
            DataContext = model;
            var comboBox = new ComboBox { ItemsSource = System.Enum.GetValues(typeof(EnRGBDepthAlignOutputType)) };
            comboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(model.RegistrationType)));
            Content = comboBox;
        }
    }
}
