/*
 * Wraps a native setup helper that takes a depth image and returns an output image together with a
 * plane, a projected center point and the depth at that center. WCoef and HCoef are stored on the
 * native object and are in effect when Compute runs. The output image handle is wrapped first and
 * then freed natively, and the native helper itself is deleted once on dispose.
 */
using System;
using BraviLio.Core;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public class SetupHelper : IDisposable
    {
        public double WCoef // تعیین طول بر حسب میلی متر در راستای رفت و برگشت تیغه تخته سه لا - ایکس
        {
            get { return NativeMethods.SetupHelper_getWcoef(_ptr); }
            set { NativeMethods.SetupHelper_setWcoef(_ptr, value); }
        }
        public double HCoef // طول بر حسب میلی متر در راستای رفت و برگشت تیغه تخته سه لا - ایگرگت
        {
            get { return NativeMethods.SetupHelper_getHcoef(_ptr); }
            set { NativeMethods.SetupHelper_setHcoef(_ptr, value); }
        }

        private nint _ptr;
        public SetupHelper() {_ptr = NativeMethods.SetupHelper_New1(); }
        /// <summary>
        /// On a non-zero error code this throws before plane and projCenter are assigned, so those
        /// keep the caller's values, while centerDepth goes to native code directly by ref and may
        /// already be overwritten.
        /// </summary>
        public VisionImage Compute(VisionImage img, ref Plane3d plane, ref Point2i projCenter, ref ushort centerDepth)
        {
            Internal.PcvlError error = new Internal.PcvlError();
            Internal.VisionPlane internalPlane = new Internal.VisionPlane();
            Internal.VisionPoint2i internalProjCenter = new Internal.VisionPoint2i();
            nint out_img = NativeMethods.SetupHelper_Compute(_ptr, img.NativeImage(), ref internalPlane, ref internalProjCenter, ref centerDepth, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }

            plane = internalPlane.ToPlane3d();
            projCenter = internalProjCenter.ToPoint2i();
            // Built before the native image is deleted on the next line, since construction reads
            // from out_img.
            VisionImage outImage = new VisionImage(out_img, true);
            NativeMethods.image_delete(out_img);
            return outImage;
        }
        #region IDisposible implementation
        /// <summary>
        /// Makes the native delete run at most once.
        /// </summary>
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.SetupHelper_delete(_ptr);
                disposedValue = true;
            }
        }
        ~SetupHelper()
        {
            Dispose(disposing: false);
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
