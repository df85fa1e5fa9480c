/*
 * Wraps an ImageSaveTool for result display, exposing one bindable ImageSource, MainImage, that is
 * assigned from outside; the constructor only keeps the tool reference.
 */
using System.Windows;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageSaveToolResultViewModel : ObservableObject
    {
        private ImageSaveTool Tool;
        public ImageSaveToolResultViewModel(ImageSaveTool tool)
        {
            this.Tool = tool;
        }

        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

    }
}
