/*
 * Wraps a native depth speckle filter behind a handle that the constructor creates and Dispose or
 * the finalizer frees once. The properties read and write filter settings held on the native
 * object. The two compute methods pass the input image handle and their arguments to the native
 * side and return a VisionImage built from the native result, releasing the native handle after
 * wrapping it.
 */
using BraviLio.Internal.PInvoke;
using BraviLio.Core;
using BraviLio.Internal;

namespace BraviLio.App
{
    public class DepthSpeckleFilter : IDisposable
    {
        IntPtr _ptr;
        public DepthSpeckleFilter() {
            _ptr = NativeMethods.DepthSpeckleFilter_New1();
        }

        #region members         

        public int NewVal
        {
            get { return NativeMethods.DepthSpeckleFilter_getNewVal(_ptr); }
            set { NativeMethods.DepthSpeckleFilter_setNewVal(_ptr, value); }
        }
        public int MaxSpeckleSize {
            get { return NativeMethods.DepthSpeckleFilter_getMaxSpeckleSize(_ptr); }
            set { NativeMethods.DepthSpeckleFilter_setMaxSpeckleSize(_ptr, value); }
        }
        public int MaxDiff {
            get { return NativeMethods.DepthSpeckleFilter_getMaxDiff(_ptr); }
            set { NativeMethods.DepthSpeckleFilter_setMaxDiff(_ptr, value); }
        }
        public double MaxDistance {
            get { return NativeMethods.DepthSpeckleFilter_getMaxDistance(_ptr); }
            set { NativeMethods.DepthSpeckleFilter_setMaxDistance(_ptr, value); }
        }


        #endregion

        #region Methods
        public void SetColorRange(int minDis, int maxDis)
        {
            NativeMethods.DepthRender_SetColorRange(_ptr, minDis, maxDis);
        }
        /// <summary>
        /// newVal, maxSpeckleSize and maxDiff are passed straight to the native call with the
        /// handle, rather than being read from the properties of the same names.
        /// </summary>
        public VisionImage Compute(VisionImage img, int newVal, int maxSpeckleSize, int maxDiff)
        {
            var nativeimg = NativeMethods.DepthSpeckleFilter_Compute(_ptr, img.NativeImage(), newVal, maxSpeckleSize, maxDiff);
            // The result is wrapped before image_delete releases it, so the returned object never
            // refers to a deleted handle.
            VisionImage vimage = new VisionImage(nativeimg, true);
            NativeMethods.image_delete(nativeimg);
            return vimage;
        }
        /// <summary>
        /// Takes maxDistance as an int, while the MaxDistance property is a double, so the value
        /// passed here is independent of that property.
        /// </summary>
        public VisionImage ComputeP3d(VisionImage img, int maxSpeckleSize, int maxDistance) {
            var nativeimg = NativeMethods.DepthSpeckleFilter_ComputeP3d(_ptr, img.NativeImage(), maxSpeckleSize, maxDistance);
            VisionImage vimage = new VisionImage(nativeimg, true);
            NativeMethods.image_delete(nativeimg);
            return vimage;
        }
        #endregion


        #region IDisposable
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Guarded by disposedValue, so the handle is deleted at most once.
                NativeMethods.DepthSpeckleFilter_delete(_ptr);
                disposedValue = true;
            }
        }
        ~DepthSpeckleFilter()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
