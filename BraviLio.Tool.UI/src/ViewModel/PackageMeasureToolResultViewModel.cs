/*
 * Holds the input depth image and input color image for the package measure tool's result view,
 * kept in the base class's property store. The tool is stored at construction, and neither image
 * is assigned anywhere in this class.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Implementation;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PackageMeasureToolResultViewModel : ObservableObject
    {
        private PackageMeasureTool Tool;

        public PackageMeasureToolResultViewModel(PackageMeasureTool tool)
        {
            this.Tool = tool;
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

        public ImageSource InputColorImage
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
    }
}
