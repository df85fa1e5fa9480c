/*
 * Converts a VisionImage into a WPF WriteableBitmap. The image's format code selects a WPF pixel
 * format, and a bitmap of the same size is created at 96 DPI. The pixel buffer is then copied in
 * one WritePixels call using the image's own row stride. The two-argument overload refills an
 * existing bitmap of matching size.
 */
using System;

namespace BraviLio.Common.WPF.Core.Implementation
{
    /// <summary>
    /// Convert VisionImage to WriteableBitmap
    /// </summary>
    public static class WriteableBitmapConverter
    {
        #region Static

        /// <summary>
        /// Format codes compared with ImageFormat(); only codes with a case in
        /// GetOptimumPixelFormats can be converted.
        /// </summary>
        private const int kMat8UC1 = 0;
        private const int kMat8UC2 = 8;
        private const int kMat8UC3 = 16;
        private const int kMat8UC4 = 24;
        private const int kMat16UC1 = 2;
        private const int kMat32SC1 = 4;
        private const int kMat32SC2 = 12;
        private const int kMat32FC1 = 5;
        private const int kMat32FC2 = 13;
        private const int kMat32FC3 = 21;
        private const int kMat32FC4 = 29;
        private const int kMat64FC1 = 6;
        private const int kMat16UC3 = 18;

        private static System.Windows.Media.PixelFormat GetOptimumPixelFormats(BraviLio.Core.VisionImage src)
        {
            int type = src.ImageFormat();
            System.Windows.Media.PixelFormat result;
            // Any code without a case throws ArgumentOutOfRangeException before a bitmap is
            // created.
            switch (type)
            {
                case kMat8UC1:
                    result = System.Windows.Media.PixelFormats.Gray8;
                    break;
                case kMat8UC3:
                    result = System.Windows.Media.PixelFormats.Bgr24;
                    break;
                case kMat8UC4:
                    result = System.Windows.Media.PixelFormats.Bgra32;
                    break;
                case kMat16UC1:
                    result = System.Windows.Media.PixelFormats.Gray16;
                    break;
                case kMat32FC1:
                    result = System.Windows.Media.PixelFormats.Gray32Float;
                    break;
                case kMat16UC3:
                    result = System.Windows.Media.PixelFormats.Rgb48;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(src), "Not supported ImageFormat");
            }
            return result;
        }

        #endregion


        #region ToWriteableBitmap

        /// <summary>
        /// Convert VisionImage to WriteableBitmap
        /// </summary>
        public static System.Windows.Media.Imaging.WriteableBitmap ToWriteableBitmap(this BraviLio.Core.VisionImage src)
        {
            // An empty image yields null rather than a zero-sized bitmap.
            if (!src.Empty())
            {
                var wpf = GetOptimumPixelFormats(src);
                // At 96 DPI one image pixel is one device-independent unit; a null palette fits
                // the non-indexed formats chosen above.
                var result = new System.Windows.Media.Imaging.WriteableBitmap(src.Width, src.Height, 96, 96, wpf, null);
                ToWriteableBitmap(src, result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Convert VisionImage to WriteableBitmap
        /// </summary>
        /// <param name="src">source image</param>
        /// <param name="dst">WriteableBitmap</param>
        public static void ToWriteableBitmap(BraviLio.Core.VisionImage src, System.Windows.Media.Imaging.WriteableBitmap dst)
        {
            if (src is null)
                throw new ArgumentNullException(nameof(src));
            if (dst is null)
                throw new ArgumentNullException(nameof(dst));
            // Sizes are compared in pixels, so a bitmap can be refilled only while the image keeps
            // the same dimensions.
            if (src.Width != dst.PixelWidth || src.Height != dst.PixelHeight)
                throw new ArgumentException("size of VisionImage src must be equal to size of dst");
            // A non-copyable image is rejected before its buffer is touched.
            if (!src.PixelCopyable())
                throw new ArgumentException("VisionImage src is not pixel copyable");

            int width = src.Width;
            int height = src.Height;
            int step = src.Step();
            long imageSize = src.DataSize();

            // WritePixels takes the buffer size as an int, so larger sizes are rejected here
            // rather than truncated by the cast below.
            if (imageSize < 0)
                throw new ArgumentException("The VisionImage has invalid imageSize(negative)");
            else if (imageSize > int.MaxValue)
                throw new ArgumentException("Too big VisionImage data");

            // step is the source stride in bytes: e.g. a 640 by 480 Bgr24 image with step 1920 is
            // read as 480 rows of 1920 bytes.
            dst.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), src.Data(), (int)imageSize, step);
        }

        #endregion
    }
}
