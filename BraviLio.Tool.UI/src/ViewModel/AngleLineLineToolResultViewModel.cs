/*
 * Keeps the line-line tool and a bindable MainImage that others assign; nothing here reads the
 * tool.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class AngleLineLineToolResultViewModel : ObservableObject
    {
		private AngleLineLineTool Tool { get; set; }
		public AngleLineLineToolResultViewModel(AngleLineLineTool tool)
		{
			Tool = tool;
		}

		public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
	}
}
