/*
 * Keeps the point-point tool and a bindable MainImage that others assign; nothing here reads the
 * tool.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class AnglePointPointToolResultViewModel : ObservableObject
    {
		private AnglePointPointTool Tool { get; set; }
		public AnglePointPointToolResultViewModel(AnglePointPointTool tool)
		{
			Tool = tool;
		} 
		public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
	}
}
