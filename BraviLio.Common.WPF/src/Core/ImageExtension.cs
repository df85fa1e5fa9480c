/*
 * Extension entry point that turns a VisionImage into a BitmapSource through the WriteableBitmap
 * converter, returning null for an empty image.
 */
using BraviLio.Common.WPF.Core.Implementation;
using BraviLio.Core;
using System.Windows.Media.Imaging;

namespace BraviLio.Common.WPF.Core
{
    public static class ImageExtension
    {
        public static BitmapSource ToBitmapSource(this VisionImage image)
        {
            return image.ConvertToBitmapSource();
        }
    }

}
