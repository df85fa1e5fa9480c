/*
 * Holds the filtered result image for the speckle filter tool; the constructor just keeps the
 * tool, and MainImage is a bindable ImageSource set by callers.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthSpeckleFilterToolResultViewModel : ObservableObject
    {   
        private DepthSpeckleFilterTool Tool;

        public DepthSpeckleFilterToolResultViewModel(DepthSpeckleFilterTool tool)
        {
            Tool = tool;
        }

        public ImageSource MainImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty<ImageSource>(value); }
        }      
    }
}
