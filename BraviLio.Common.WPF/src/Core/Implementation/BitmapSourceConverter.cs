/*
 * Exposes the VisionImage to WPF conversion as a BitmapSource by delegating to
 * WriteableBitmapConverter. That converter returns null for an empty image and throws for pixel
 * formats it does not map.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;

namespace BraviLio.Common.WPF.Core.Implementation
{
    /// <summary>
    /// Convert VisionImage to BitmapSource
    /// </summary>
    public static class BitmapSourceConverter
    {
        #region Convert

        /// <summary>
        /// Convert to BitmapSource
        /// </summary>
        public static BitmapSource ConvertToBitmapSource(this BraviLio.Core.VisionImage src)
        {
            return WriteableBitmapConverter.ToWriteableBitmap(src);
        }
        #endregion
    }
}
