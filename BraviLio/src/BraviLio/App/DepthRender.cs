/*
 * Wraps a native depth-rendering object whose colour type, range mode and distance limits are held
 * on the native side and set through the properties or SetColorRange. Compute passes the input
 * image handle to the native object and returns a VisionImage built from the native result, which
 * is then released. Dispose or the finalizer frees the handle once.
 */
using BraviLio.Internal.PInvoke;
using BraviLio.Core;
using BraviLio.Internal;

namespace BraviLio.App
{
    public class DepthRender : IDisposable
    {
        IntPtr _ptr;
        public DepthRender()
        {
            _ptr = NativeMethods.DepthRender_New1();
        }

        
        #region members         

        public int ColorType
        {
            get { return NativeMethods.DepthRender_GetColorType(_ptr); }
            set { NativeMethods.DepthRender_SetColorType(_ptr, value); }
        }
        /// <summary>
        /// Forwards to the native range-mode accessors; the property stores nothing on the managed
        /// side.
        /// </summary>
        public int ColorRangeMode
        {
            get { return NativeMethods.DepthRender_GetRangeMode(_ptr); }
            set { NativeMethods.DepthRender_SetRangeMode(_ptr, value); }
        }
        public int MinDistance
        {
            get { return NativeMethods.DepthRender_GetMinDistance(_ptr); }
            set { NativeMethods.DepthRender_SetMinDistance(_ptr, value); }
        }
        public int MaxDistance
        {
            get { return NativeMethods.DepthRender_GetMaxDistance(_ptr); }
            set { NativeMethods.DepthRender_SetMaxDistance(_ptr, value); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Passes both bounds to the native object in a single call.
        /// </summary>
        public void SetColorRange(int minDis, int maxDis) {
            NativeMethods.DepthRender_SetColorRange(_ptr, minDis, maxDis);
        }
        public VisionImage Compute(VisionImage img)
        {
            var nativeimg = NativeMethods.DepthRender_Compute(_ptr, img.NativeImage());
            // The result is wrapped before image_delete releases the native handle; reversing
            // these two steps would pass a freed handle to the constructor.
            VisionImage vimage = new VisionImage(nativeimg, true);
            NativeMethods.image_delete(nativeimg);
            return vimage;
        }

        #endregion


        #region IDisposable
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            // Runs the native delete once, on both the Dispose path and the finalizer path.
            if (!disposedValue)
            {
                NativeMethods.DepthRender_delete(_ptr);
                disposedValue = true;
            }
        }
        ~DepthRender()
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
