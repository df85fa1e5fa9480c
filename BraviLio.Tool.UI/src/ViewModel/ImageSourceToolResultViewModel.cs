/*
 * Wraps an ImageSourceTool for result display, exposing one bindable ImageSource, MainImage, that
 * is assigned from outside; the constructor only keeps the tool reference.
 */
using System.Windows;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageSourceToolResultViewModel : ObservableObject
    {
        private ImageSourceTool Tool;
        public ImageSourceToolResultViewModel(ImageSourceTool tool)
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
