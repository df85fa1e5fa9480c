/*
 * Builds a one-row numeric editor in code: a header on the left, '-' and '+' buttons on the right,
 * and a text box filling the rest. Both buttons take SubCommand and AddCommand from the inherited
 * DataContext and send this control's CommandParameter, so one view model can serve several of
 * these rows and tell them apart by that string. Text reaches the inner text box only through
 * OnTextChanged; nothing in this control copies typed text back into Text, and TextType,
 * MinimumValue and MaximumValue are not read by this control's own code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Tool.UI.Common;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 带标题与加减按钮的数值输入框。
    /// 加减按钮执行 DataContext 的 AddCommand/SubCommand，参数为 CommandParameter；
    /// 输入框只显示 Text，输入的文本由宿主在 LostKeyboardFocus 中校验（TextType）后写回。
    /// </summary>
    public class AddOrSubTextBoxControl : UserControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(AddOrSubTextBoxControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Two-way by default, so a binding on Text needs no explicit Mode.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AddOrSubTextBoxControl),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        public static readonly DependencyProperty TextTypeProperty =
            DependencyProperty.Register("TextType", typeof(TextType), typeof(AddOrSubTextBoxControl), new PropertyMetadata(TextType.Double));

        /// <summary>
        /// The defaults of double.MinValue and double.MaxValue leave the range open unless a host
        /// sets them.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register("MinimumValue", typeof(double), typeof(AddOrSubTextBoxControl), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue", typeof(double), typeof(AddOrSubTextBoxControl), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(string), typeof(AddOrSubTextBoxControl), new PropertyMetadata(string.Empty));

        private readonly TextBox _textBox;

        public AddOrSubTextBoxControl()
        {
            var header = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0) };
            // Source = this binds to this control's own Header rather than to the DataContext.
            header.SetBinding(TextBlock.TextProperty, new Binding(nameof(Header)) { Source = this });

            _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

            var subButton = new Button { Content = "-", Width = 25 };
            // With no Source, the path resolves against the DataContext the button inherits.
            subButton.SetBinding(Button.CommandProperty, new Binding("SubCommand"));
            subButton.SetBinding(Button.CommandParameterProperty, new Binding(nameof(CommandParameter)) { Source = this });

            var addButton = new Button { Content = "+", Width = 25 };
            addButton.SetBinding(Button.CommandProperty, new Binding("AddCommand"));
            addButton.SetBinding(Button.CommandParameterProperty, new Binding(nameof(CommandParameter)) { Source = this });

            var panel = new DockPanel();
            DockPanel.SetDock(header, Dock.Left);
            DockPanel.SetDock(addButton, Dock.Right);
            DockPanel.SetDock(subButton, Dock.Right);
            panel.Children.Add(header);
            // Children dock in the order they are added: the header goes on the left, then '+' at
            // the far right with '-' to its left. The text box, added last, fills the remaining
            // width because DockPanel fills with its last child by default.
            panel.Children.Add(addButton);
            panel.Children.Add(subButton);
            panel.Children.Add(_textBox);
            Content = panel;
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TextType TextType
        {
            get { return (TextType)GetValue(TextTypeProperty); }
            set { SetValue(TextTypeProperty, value); }
        }

        public double MinimumValue
        {
            get { return (double)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public double MaximumValue
        {
            get { return (double)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Runs for every change of Text, including binding updates, so a new value replaces
        /// whatever is in the text box.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AddOrSubTextBoxControl)d)._textBox.Text = (string)e.NewValue;
        }
    }
}
