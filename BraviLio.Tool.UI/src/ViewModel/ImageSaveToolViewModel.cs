/*
 * Edits the save path of an ImageSaveTool. The constructor creates a RoutedCommand for the button
 * and copies the tool's FilePath into the bindable FilePath, whose setter writes every change
 * straight back to the tool.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageSaveToolViewModel : ObservableObject
    {
        private ImageSaveTool Tool;
        public ImageSaveToolViewModel(ImageSaveTool tool)
        {
            ButtonClickCommand = new RoutedCommand();
            this.Tool = tool;
            this.FilePath = tool.FilePath;
        }

        public RoutedCommand ButtonClickCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }

        public string FilePath
        {
            get => GetProperty<string>();
            set { SetProperty(value); this.Tool.FilePath = value; }
        }

    }
}
