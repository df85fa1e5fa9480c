/*
 * Shows either the input or the output image of an ImageConvertTool, chosen by a result-mode
 * index.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;
using BraviLio.Core;
namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageConvertToolResultViewModel : ObservableObject
    {
        private ImageConvertTool _Tool;

        public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty<ImageSource>(value, true); }

        /// <summary>
        /// The image is switched before the index is stored: 0 shows the input, 1 the output or
        /// null when there is none, and other values leave MainImage unchanged.
        /// </summary>
        public int SelectedIndexResultMode { get => GetProperty<int>(); set { UpdateResult(value); SetProperty<int>(value); } }

        public ImageConvertToolResultViewModel(ImageConvertTool tool)
        {
            _Tool = tool;
        }

        public void UpdateResult(int index)
        {
            if (index == 0) MainImage = _Tool.InputImage?.ToBitmapSource();
            else if (index == 1)
            {
                if (_Tool.OutputImage is not null)
                MainImage = _Tool.OutputImage.ToBitmapSource();
                else MainImage = null;
            }
        }
    }
}
