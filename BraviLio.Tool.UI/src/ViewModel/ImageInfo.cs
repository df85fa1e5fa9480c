/*
 * Pairs a bitmap with a text tag; PMAlignToolResultViewModel keeps a collection of these in
 * ImageList.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace BraviLio.Tool.UI.ViewModel
{
    public class ImageInfo
    {
        /// <summary>
        /// 图像标签
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 图像
        /// </summary>
        public BitmapSource BitmapSource { get; set; }
    }

}
