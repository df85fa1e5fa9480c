/*
 * The bindable result-view model for multi-camera calibration. It holds the tool it was built for
 * and an image that code outside this class sets and the view displays.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 相機校正_相機結果 view model
    /// </summary>
    public class MultiCamCalibToolResultViewModel : ObservableObject
    {
        
        MultiCamCalibTool Tool;
        public MultiCamCalibToolResultViewModel(MultiCamCalibTool tool) { this.Tool = tool; }

        
        /// <summary>
        /// 當前影像
        /// </summary>
        public ImageSource MainImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty(value); }
        }
 
    }
}
