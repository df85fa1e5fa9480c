/*
 * Supplies the images for the orthographic projection tool's result view by converting the tool's
 * input and output depth images into WPF bitmaps. The constructor fills them once through
 * SetImage, which is public and can be called again to refresh them.
 */
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Implementation;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class OrthographicProjectionToolResultViewModel : ObservableObject
    {
        private OrthographicProjectionTool Tool;

        public OrthographicProjectionToolResultViewModel(OrthographicProjectionTool tool)
        {
            this.Tool = tool;

            SetImage();
        }

        public ImageSource MainImage
        {
            get
            {
                return GetProperty<ImageSource>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public ImageSource InputDepthImage
        {
            get
            {
                return GetProperty<ImageSource>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public ImageSource OutputDepthImage
        {
            get
            {
                return GetProperty<ImageSource>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public void SetImage()
        {
            // A null tool image leaves the existing property as it was instead of clearing it. If
            // Utility.GetImage returns null, the ?. operator sets the property to null.
            if (Tool.InputDepthImage != null)
            {
                InputDepthImage = Utility.GetImage(Tool.InputDepthImage)?.ToWriteableBitmap();
            }

            if (Tool.OutputDepthImage != null)
            {
                OutputDepthImage = Utility.GetImage(Tool.OutputDepthImage)?.ToWriteableBitmap();
            }
        }
    }
}
