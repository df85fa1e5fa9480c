/*
 * Wraps an ImageLoadTool for result display, exposing one bindable ImageSource, MainImage, that is
 * assigned from outside; the constructor only keeps the tool reference.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageLoadToolResultViewModel : ObservableObject
    {
        private ImageLoadTool Tool;
        public ImageLoadToolResultViewModel(ImageLoadTool tool)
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
