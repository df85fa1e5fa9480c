/*
 * Wraps a native plane estimator that fits a plane to the depth values inside one chosen region of
 * a depth image. RoiMask picks which shape applies, and the matching shape property supplies its
 * geometry. All of these settings are stored on the native object, not in managed fields. Compute
 * passes the image to the native call, throws on a non-zero error code and converts the native
 * result. The native object lives from the constructor until the first Dispose or finalization.
 */
using System;
using BraviLio.Core;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public class DepthImagePlaneEstimator : IDisposable
    {
        /// <summary>
        /// Sent as its int value, 0 for ROI_NONE through 5 for ROI_ELLIPSE, so member order is part
        /// of the contract with native code.
        /// </summary>
        public enum EnSelectRoiMask
        {
            ROI_NONE,
            ROI_RECT,
            ROI_RRECT,
            ROI_POLYGON,
            ROI_CIRCLE,
            ROI_ELLIPSE,

            // 同一模式的其他写法：kAll、CalculationRange 为整幅图像（不设 ROI）；
            // 工具只设置旋转矩形 ROI，故 Rectangle 为 ROI_RRECT
            kAll = ROI_NONE, CalculationRange = ROI_NONE,
            Rectangle = ROI_RRECT
        }

        /// <summary>
        /// Mask Region Of Interest Mode انتخاب منطقه ای که باید میانگین صفحه منطبق با منطقه مورد نظر را محاسبه کند.
        /// </summary>
        public EnSelectRoiMask RoiMask
        {
            // Read from native storage on every access rather than held in a managed field.
            get { return (EnSelectRoiMask)NativeMethods.DepthImagePlaneEstimator_getRoiMask(_ptr); }
            set { NativeMethods.DepthImagePlaneEstimator_setRoiMask(_ptr, (int)value); }
        }
        // Rectangle Mask ROI - مستطیلی
        /// <summary>
        /// مستطیل شکل ناحیه ی مورد نظر  تعریف شده شامل : تعیین مختصات و ابعاد ناحیه
        /// </summary>
        public Rect2i RoiRect
        {
            get
            {
                Internal.VisionRect2i roi = new Internal.VisionRect2i();
                NativeMethods.DepthImagePlaneEstimator_getRoiRect(_ptr, ref roi);
                return roi.ToRect2i();
            }
            set
            {
                NativeMethods.DepthImagePlaneEstimator_setRoiRect(_ptr, new Internal.VisionRect2i(value));
            }
        }
        // متوازی الاضلاع - RRect Mask Tool

        /// <summary>
        /// تعریف ناحیه ی مورد نظر به صورت چرخیده
        /// </summary>
        public RRect RoiRRect
        {
            get
            {
                Internal.VisionRRect roi = new Internal.VisionRRect();
                NativeMethods.DepthImagePlaneEstimator_getRoiRRect(_ptr, ref roi);
                return roi.ToRRect();
            }
            set
            {
                NativeMethods.DepthImagePlaneEstimator_setRoiRRect(_ptr, new Internal.VisionRRect(value));
            }
        }
        // چند ضلعی - Polygon Mask Tool

        /// <summary>
        /// تعریف ناحیه ای به صورت چند ضلعی
        /// </summary>
        public Polygon2i RoiPolygon
        {
            get
            {
                // The polygon passes through the VisionPolygonInt interop type in both directions,
                // and the native getter fills it through ref.
                Internal.VisionPolygonInt roi = new Internal.VisionPolygonInt();
                NativeMethods.DepthImagePlaneEstimator_getRoiPolygon(_ptr, ref roi);
                return roi.ToPolygon2i();
            }
            set
            {
                NativeMethods.DepthImagePlaneEstimator_setRoiPolygon(_ptr, new Internal.VisionPolygonInt(value));
            }
        }
        // راس و شعاع دایره - circle Mask Tool

        /// <summary>
        /// تعیین مشخصاتی نظیر مختصات مرکز و شعاع ناحیه به صورت دایره
        /// </summary>
        public Circle2d RoiCircle
        {
            get
            {
                Internal.VisionCircle roi = new Internal.VisionCircle();
                NativeMethods.DepthImagePlaneEstimator_getRoiCircle(_ptr, ref roi);
                return roi.ToCircle2d();
            }
            set
            {
                NativeMethods.DepthImagePlaneEstimator_setRoiCircle(_ptr, new Internal.VisionCircle(value));
            }
        }
        // بیضی شکل  - Ellipse Mask Tool

        /// <summary>
        /// مشخصات ناحیه در صورت تعیین بیضی
        /// </summary>
        public Ellipse2d RoiEllipse
        {
            get
            {
                Internal.VisionEllipse roi = new Internal.VisionEllipse();
                NativeMethods.DepthImagePlaneEstimator_getRoiEllipse(_ptr, ref roi);
                return roi.ToEllipse2d();
            }
            set
            {
                NativeMethods.DepthImagePlaneEstimator_setRoiEllipse(_ptr, new Internal.VisionEllipse(value));
            }
        }

        /// <summary>
        /// Native handle used by every member; it is not cleared after deletion, so the instance
        /// must not be used once disposed.
        /// </summary>
        private nint _ptr;
        public DepthImagePlaneEstimator() { _ptr = NativeMethods.DepthImagePlaneEstimator_New1(); }
        /// <summary>
        /// Uses the settings the native object holds at call time, so set RoiMask and its shape
        /// geometry before calling.
        /// </summary>
        public DepthImagePlaneEstimatorResult Compute(VisionImage srcImg)
        {
            Internal.PcvlError error = new Internal.PcvlError();
            Internal.VisionDepthImagePlaneEstimatorResult result = new Internal.VisionDepthImagePlaneEstimatorResult();
            NativeMethods.DepthImagePlaneEstimator_compute(_ptr, srcImg.NativeImage(), ref result, ref error);
            // Throws before the result is converted, so a partly filled struct never reaches the
            // caller.
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }

            return result.ToDepthImagePlaneEstimatorResult();
        }

        #region IDisposible implementation
        /// <summary>
        /// Makes the native delete run only once across Dispose and the finalizer.
        /// </summary>
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.DepthImagePlaneEstimator_delete(_ptr);
                disposedValue = true;
            }
        }
        ~DepthImagePlaneEstimator()
        {
            Dispose(disposing: false);
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Stops the finalizer from repeating the delete.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Sets a rectangular mask and computes; the result is discarded, so this only checks that
        /// the call completes without throwing.
        /// </summary>
        public void Test()
        {
            VisionImage img = new VisionImage();
            Pcvl_IO.ReadImage(img, "D:\\imgs\\RangeImage\\obj.png");
            RoiMask = EnSelectRoiMask.ROI_RECT;
            RoiRect = new Rect2i(10, 10, 200, 200);
            Compute(img);
        }
    }
}
