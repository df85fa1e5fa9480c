/*
 * Holds the image shown on the result view of the segment-to-segment intersection tool. MainImage
 * is a plain bindable property that something outside this class assigns.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectSegmentSegmentToolResultViewModel : ObservableObject
    {
        IntersectSegmentSegmentTool Tool;

        public IntersectSegmentSegmentToolResultViewModel(IntersectSegmentSegmentTool tool)
        {
            this.Tool = tool;
        }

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
