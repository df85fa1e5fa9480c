/*
 * Dialog that collects a pin name and hands it to EditPinNameAction when OK is clicked or Enter is
 * pressed. It never closes itself, so the caller's action decides what happens next.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Common.WPF.Resources.Control
{
	/// <summary>
	/// AddToolBlockPinWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class AddToolBlockPinWindow : Window
    {
		public string PinName
        {
            get => _pinName;
            // Runs on every keystroke through the TextBox binding, keeping OK disabled while the
            // name is empty.
            set
            {
				if (string.IsNullOrEmpty(value))
				{
					ConfirmBtn.IsEnabled = false;
				}
                else
                {
					ConfirmBtn.IsEnabled = true;
				}
				_pinName = value;
			}
        }
		private string _pinName;
		public Action<string> EditPinNameAction;

		public AddToolBlockPinWindow(string name = null)
		{
			InitializeComponent();

			Title = LanguageManage.GetString("ToolBlock_ContextMenu_AddPins");
			// Must follow InitializeComponent because the setter touches ConfirmBtn; the null
			// default leaves OK disabled.
			PinName = name;
			DataContext = this;
			KeyDown += AddToolBlockPinWindow_KeyDown;
        }

		private void AddToolBlockPinWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if(e.Key == Key.Enter && !string.IsNullOrEmpty(PinName))
			{
				EditPinNameAction?.Invoke(PinName);
			}
		}

		private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if(!string.IsNullOrEmpty(PinName))
			{
				EditPinNameAction?.Invoke(PinName);
			}
		}
	}
}
