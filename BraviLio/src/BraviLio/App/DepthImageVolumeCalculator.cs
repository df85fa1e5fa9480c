/*
 * Wraps a native volume calculator that measures material above a base plane inside a rectangular
 * region of a depth image, leaving out heights under LeastHeight. BasePlane, LeastHeight and
 * RoiRect are stored on the native object, so they persist across Compute calls until they are
 * changed. Compute runs the native call, throws on a non-zero error code and converts the result.
 * The native object is deleted once, through Dispose or the finalizer.
 */
using System;
using BraviLio.Core;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public class DepthImageVolumeCalculator : IDisposable
    {
        /// <summary>
        /// صفحه پایه برای محاسبه ارتفاع نواحی مختلف تصویر
        /// </summary>
        public Plane3d BasePlane
        {
            get
            {
                Internal.VisionPlane plane = new Internal.VisionPlane();
                NativeMethods.DepthImageVolumeCalculatorTool_getBasePlane(_ptr, ref plane);
                return plane.ToPlane3d();
            }
            set
            {
                NativeMethods.DepthImageVolumeCalculatorTool_setBasePlane(_ptr, new Internal.VisionPlane(value));
            }
        }
        /// <summary>
        /// کمترین ارتفاع مجاز از صفحه پایه برای محاسبه حجم
        /// </summary>
        public uint LeastHeight
        {
            get
            {
                return NativeMethods.DepthImageVolumeCalculatorTool_getLeastHeight(_ptr);
            }
            set
            {
                NativeMethods.DepthImageVolumeCalculatorTool_setLeastHeight(_ptr, value);
            }
        }
        /// <summary>
        /// Rectangular Region of interest انتخاب منطقه مستطیل ش
        /// </summary>
        public Rect2i RoiRect
        {
            // Only a rectangle region is available here; unlike the other calculators there is no
            // shape mode to choose.
            get
            {
                Internal.VisionRect2i roi = new Internal.VisionRect2i();
                NativeMethods.DepthImageVolumeCalculatorTool_getRoi(_ptr, ref roi);
                return roi.ToRect2i();
            }
            set
            {
                NativeMethods.DepthImageVolumeCalculatorTool_setRoi(_ptr, new Internal.VisionRect2i(value));
            }
        }
        
        /// <summary>
        /// Native handle shared by every member; it keeps its value after deletion, so the instance
        /// must not be used once disposed.
        /// </summary>
        private nint _ptr;
        public DepthImageVolumeCalculator() { _ptr = NativeMethods.DepthImageVolumeCalculatorTool_New1(); }
        public DepthImageVolumeCalculatorResult Compute(VisionImage img)
        {
            Internal.PcvlError error = new Internal.PcvlError();
            Internal.VisionDepthImageVolumeCalculatorToolResult result = new Internal.VisionDepthImageVolumeCalculatorToolResult();
            NativeMethods.DepthImageVolumeCalculatorTool_compute(_ptr, img.NativeImage(), ref result, ref error);
            // Any non-zero code throws before the result struct is converted.
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }

            return result.ToDepthImageVolumeCalculatorToolResult();
        }
        #region IDisposible implementation
        /// <summary>
        /// Makes the native delete run at most once across Dispose and the finalizer.
        /// </summary>
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.DepthImageVolumeCalculatorTool_delete(_ptr);
                disposedValue = true;
            }
        }
        ~DepthImageVolumeCalculator()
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

        /// <summary>
        /// Sets the plane, threshold and rectangle once, then computes on two images in turn; this
        /// relies on the settings persisting in the native object between calls, and img is reused
        /// as the load target for the second file.
        /// </summary>
        public void Test()
        {
            VisionImage img = new VisionImage();
            Pcvl_IO.ReadImage(img, "D:\\imgs\\RangeImage\\volume\\obj1.png");
            BasePlane = new Plane3d(0.0492051393,-0.00726096053,0.99876231, -1398.61707);
            LeastHeight = 20;
            RoiRect = new Rect2i(100, 100, 250, 300);
            Compute(img);
            Pcvl_IO.ReadImage(img, "D:\\imgs\\RangeImage\\volume\\obj2.png");
            Compute(img);
        }
    }
}
