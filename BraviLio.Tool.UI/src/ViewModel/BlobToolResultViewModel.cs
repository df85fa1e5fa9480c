/*
 * Keeps the blob tool and a bindable MainImage that others assign; nothing here reads the tool.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class BlobToolResultViewModel : ObservableObject
    {
		private BlobTool Tool { get; set; }
		public BlobToolResultViewModel(BlobTool tool)
		{
			Tool = tool;
		}

		public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
	}
}
