/*
 * Wraps a native height-calculator object whose settings all live on the native side and are read
 * or written through _ptr on every property access: the region shape and its geometry, whole-image
 * or region mode, a base plane, tail fractions and a height-range filter. A caller sets these
 * properties first, then calls Compute with a depth image. The native call fills a result struct
 * and an error struct, and can also return a histogram image handle that is turned into a
 * VisionImage. The native object is created in the constructor and deleted once, by Dispose or the
 * finalizer.
 */
using System;
using BraviLio.Core;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public class DepthImageHeightCalculator : IDisposable
    {
        /// <summary>
        /// Sent to native code as its int value, so ROI_NONE is 0 through ROI_ELLIPSE as 5;
        /// reordering or inserting members changes which shape the native side applies.
        /// </summary>
        public enum EnSelectRoiMode
        {
            ROI_NONE,
            ROI_RECT,
            ROI_RRECT,
            ROI_POLYGON,
            ROI_CIRCLE,
            ROI_ELLIPSE,

            // 同一模式的其他写法：kAll、None 为整幅图像（不设 ROI）
            kAll = ROI_NONE, None = ROI_NONE,
            Rectangle = ROI_RECT,
            RotatedRectangle = ROI_RRECT
        }

        /// <summary>
        /// Numbering starts at 1, so BOUNDINGBOX_MODE is 1 and ROI_MODE is 2 after the cast; no
        /// member maps to 0, and any other integer from the getter becomes an unnamed enum value.
        /// </summary>
        public enum EnRegionMode
        {
            BOUNDINGBOX_MODE = 1,
            ROI_MODE,

            // 同一模式的其他写法
            Auto = BOUNDINGBOX_MODE,
            Care = ROI_MODE, kNegative = ROI_MODE
        }

        /// <summary>
        /// منطقه ای است که توسط کاربر برای انتخاب ناحیه مورد بررسی انتخاب می شود
        /// </summary>
        public EnSelectRoiMode RoiMode
        {
            // Nothing is cached in managed code, so each get returns whatever the native object
            // currently holds.
            get { return (EnSelectRoiMode)NativeMethods.DepthImageHeightCalculator_getRoiMode(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setRoiMode(_ptr, (int)value); }
        }
        /// <summary>
        /// مختصات ناحیه در صورت تعیین مستطیلی
        /// </summary>
        public Rect2i RoiRect
        {
            get
            {
                // The default struct is only a buffer that the native getter overwrites through
                // ref; the other shape getters follow the same pattern.
                Internal.VisionRect2i roi = new Internal.VisionRect2i();
                NativeMethods.DepthImageHeightCalculator_getRoiRect(_ptr, ref roi);
                return roi.ToRect2i();
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setRoiRect(_ptr, new Internal.VisionRect2i(value));
            }
        }
        /// <summary>
        /// مشخصات ناحیه در صورت تعیین چهارگوش چرخیده
        /// </summary>
        public RRect RoiRRect
        {
            get
            {
                Internal.VisionRRect roi = new Internal.VisionRRect();
                NativeMethods.DepthImageHeightCalculator_getRoiRRect(_ptr, ref roi);
                return roi.ToRRect();
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setRoiRRect(_ptr, new Internal.VisionRRect(value));
            }
        }
        /// <summary>
        /// مشخصات ناحیه چند ضلعی در صورت تعیین چند ضلعی
        /// </summary>
        public Polygon2i RoiPolygon
        {
            get
            {
                Internal.VisionPolygonInt roi = new Internal.VisionPolygonInt();
                // Like the other shapes, the polygon passes through its interop struct, filled by
                // ref.
                NativeMethods.DepthImageHeightCalculator_getRoiPolygon(_ptr, ref roi);
                return roi.ToPolygon2i();
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setRoiPolygon(_ptr, new Internal.VisionPolygonInt(value));
            }
        }
        /// <summary>
        /// مشخصات ناحیه در صورت تعیین دایره
        /// </summary>
        public Circle2d RoiCircle
        {
            get
            {
                Internal.VisionCircle roi = new Internal.VisionCircle();
                NativeMethods.DepthImageHeightCalculator_getRoiCircle(_ptr, ref roi);
                return roi.ToCircle2d();
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setRoiCircle(_ptr, new Internal.VisionCircle(value));
            }
        }
        /// <summary>
        /// مشخصات ناحیه در صورت تعیین بیضی
        /// </summary>
        public Ellipse2d RoiEllipse
        {
            get
            {
                Internal.VisionEllipse roi = new Internal.VisionEllipse();
                NativeMethods.DepthImageHeightCalculator_getRoiEllipse(_ptr, ref roi);
                return roi.ToEllipse2d();
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setRoiEllipse(_ptr, new Internal.VisionEllipse(value));
            }
        }
        /// <summary>
        /// آیا تمام تصویر را بررسی کند یا ناحیه انتخاب شده
        /// </summary>
        public EnRegionMode RegionMode
        {
            get { return (EnRegionMode)NativeMethods.DepthImageHeightCalculator_getRegionMode(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setRegionMode(_ptr, (int)value); }
        }
        /// <summary>
        /// صفحه پایه برای محاسبه ارتفاع نواحی مختلف تصویر
        /// </summary>
        public Plane3d BasePlane
        {
            get
            {
                Internal.VisionPlane plane = new Internal.VisionPlane();
                NativeMethods.DepthImageHeightCalculator_getBasePlane(_ptr, ref plane);
                return plane.ToPlane3d();
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setBasePlane(_ptr, new Internal.VisionPlane(value));
            }
        }
        /// <summary>
        /// Parameters of 3d Profile analysis
        /// </summary>
        public double LowTailFrac
        {
            get { return NativeMethods.DepthImageHeightCalculator_getLowTailFrac(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setLowTailFrac(_ptr, value); }
        }
        /// <summary>
        /// Parameters of 3d Profile analysis
        /// </summary>
        public double HighTailFrac
        {
            get { return NativeMethods.DepthImageHeightCalculator_getHighTailFrac(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setHighTailFrac(_ptr, value); }
        }
        /// <summary>
        /// Parameters of 3d Profile analysis
        /// </summary>
        public double StdDevMult
        {
            get { return NativeMethods.DepthImageHeightCalculator_getStdDevMult(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setStdDevMult(_ptr, value); }
        }
        /// <summary>
        /// فعال یا عدم فعال بودن فیلتر محدوده ی ارتفاع جهت چشم پوشی از مقادیر ارتفاعی خاص
        /// </summary>
        public bool HeightRangeFilterEnabled
        {
            // Forms one filter together with HeightRangeFilterLow, HeightRangeFilterHigh and
            // HeightRangeFilterMode; Test sets all four as a group before Compute.
            get { return NativeMethods.DepthImageHeightCalculator_getHeightRangeFilterEnabled(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setHeightRangeFilterEnabled(_ptr, value); }
        }
        /// <summary>
        /// کمترین حد مجاز ارتفاع جهت فیلتر کردن محدوده های پر ارتفاع و پست
        /// </summary>
        public double HeightRangeFilterLow
        {
            get { return NativeMethods.DepthImageHeightCalculator_getHeightRangeFilterLow(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setHeightRangeFilterLow(_ptr, value); }
        }
        /// <summary>
        /// بیشترین حد مجاز ارتفاع جهت فیلتر کردن محدوده های پر ارتفاع و پست
        /// </summary>
        public double HeightRangeFilterHigh
        {
            get { return NativeMethods.DepthImageHeightCalculator_getHeightRangeFilterHigh(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setHeightRangeFilterHigh(_ptr, value); }
        }
        /// <summary>
        /// قسمت های تصویر که مقدار آن ها در بازه کمینه و بیشینه درونی قرار می گیرد مد نظر گرفنه می شوند و سایر نقاط در محاسبه ارتفاع تصویر دخیل نمی یابند و بلعکس
        /// </summary>
        public EnHeightRangeFilterMode HeightRangeFilterMode
        {
            get { return (EnHeightRangeFilterMode)NativeMethods.DepthImageHeightCalculator_getHeightRangeFilterMode(_ptr); }
            set { NativeMethods.DepthImageHeightCalculator_setHeightRangeFilterMode(_ptr, (int)value); }
        }
        /// <summary>
        /// فعال  یا عدم فعال بودن قابلیت تولید تصویر هیستوگرام
        /// </summary>
        public bool IncludeHistogramInResult
        {
            get
            {
                return NativeMethods.DepthImageHeightCalculator_getIncludeHistogramInResult(_ptr);
            }
            set
            {
                NativeMethods.DepthImageHeightCalculator_setIncludeHistogramInResult(_ptr, value);
            }
        }

        /// <summary>
        /// Handle to the native calculator that every member forwards; it keeps its value after
        /// deletion, so no member may be called once the instance is disposed.
        /// </summary>
        private nint _ptr;
        /// <summary>
        /// The new object's settings start at whatever defaults the native constructor gives.
        /// </summary>
        public DepthImageHeightCalculator() { _ptr = NativeMethods.DepthImageHeightCalculator_New1(); }
        public void AddPoint(Point2i pt)
        {
            // Converted to the interop point struct before it crosses into native code.
            Internal.VisionPoint2i p = new Internal.VisionPoint2i(pt);
            NativeMethods.DepthImageHeightCalculator_addPoint(_ptr, p);
        }
        /// <summary>
        /// The position is forwarded to native code as is; no range check happens on this side.
        /// </summary>
        public void DelPoint(int index) { NativeMethods.DepthImageHeightCalculator_delPoint(_ptr, index); }
        /// <summary>
        /// Runs the native computation on img with the settings held by the native object;
        /// histImage is replaced only when isGenHistImage is true, otherwise it stays as the caller
        /// passed it.
        /// </summary>
        public DepthImageHeightCalculatorResult Compute(VisionImage img, bool isGenHistImage, ref VisionImage histImage)
        {
            // The native call reports failure only through this struct, which is checked before
            // anything else is used.
            Internal.PcvlError error = new Internal.PcvlError();
            // Starts at zero and receives the native histogram image handle when one is generated.
            nint hist = new nint();
            Internal.VisionDepthImageHeightCalculatorResult result = new Internal.VisionDepthImageHeightCalculatorResult();
            NativeMethods.DepthImageHeightCalculator_compute(_ptr, img.NativeImage(), ref result, isGenHistImage, ref error, ref hist);
            // Throws before histImage is touched, so on failure the caller's histImage is
            // unchanged.
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }

            if (isGenHistImage)
            {
                // The wrapper is built from hist before the native image is deleted on the next
                // line; swapping the two would read a freed image.
                histImage = new VisionImage(hist, true);
                NativeMethods.image_delete(hist);
            }

            return result.ToDepthImageHeightCalculatorResult();
        }
        #region IDisposible implementation
        /// <summary>
        /// Makes the native delete run at most once, whether it is reached from Dispose or from the
        /// finalizer.
        /// </summary>
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Runs for both values of disposing because the native object is the only resource
                // to release.
                NativeMethods.DepthImageHeightCalculator_delete(_ptr);
                disposedValue = true;
            }
        }
        ~DepthImageHeightCalculator()
        {
            // Reached only when Dispose was never called, because Dispose suppresses finalization.
            Dispose(disposing: false);
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Prevents a second Dispose pass from the finalizer after the native object is already
            // gone.
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Shows the order of use: load an image, set the region shape and geometry, the base
        /// plane, ROI_MODE and the height filter, then Compute with a histogram and save it.
        /// </summary>
        public void Test()
        {
            VisionImage img = new VisionImage();
            Pcvl_IO.ReadImage(img, "D:\\imgs\\RangeImage\\obj.png");
            RoiMode = EnSelectRoiMode.ROI_CIRCLE;
            RoiCircle = new Circle2d(new Point2d(315, 300), 150);
            // Reads the circle back through the native getter, so the value makes a round trip
            // through native storage.
            var roiCircle = RoiCircle;
            BasePlane = new Plane3d(0.0611435, 0.000503219, 0.998129, -1153.6);
            RegionMode = EnRegionMode.ROI_MODE;
            // Parameters of 3d Profile analysis
            HeightRangeFilterEnabled = true;
            HeightRangeFilterLow = 10;
            HeightRangeFilterHigh = 300;
            // With Low 10 and High 300 in INCLUDE mode, only points whose height lies between
            // those limits are kept, as the enum below documents.
            HeightRangeFilterMode = EnHeightRangeFilterMode.INCLUDE_VALUES_IN_HEIGHT_RANGE;

            // Replaced by Compute because the call asks for a histogram.
            VisionImage histImage = new VisionImage();
            Compute(img, true, ref histImage);
            Pcvl_IO.WriteImage(histImage, "HeightCalcHist.png");

        }
        /// <summary>
        /// Cast to int for the native setter, so INCLUDE is 1 and EXCLUDE is 2; no member maps to
        /// 0.
        /// </summary>
        public enum EnHeightRangeFilterMode
        {
            /// <summary>
            /// فقط نقاطی مد نظر قرار گرفته می شوند که ارتفاع آن ها در محدوده قرار گرفته باشند
            /// </summary>
            INCLUDE_VALUES_IN_HEIGHT_RANGE = 1,
            /// <summary>
            /// نقاطی که ارتفاع آن ها خارج از محدوده مظر هستند مد نظر قرار گرفته و سایر نقاط صرف نظر می شوند
            /// </summary>
            EXCLUDE_VALUES_IN_HEIGHT_RANGE,

            // 同一模式的其他写法
            kClip = INCLUDE_VALUES_IN_HEIGHT_RANGE, Clamp = INCLUDE_VALUES_IN_HEIGHT_RANGE,
            Box = EXCLUDE_VALUES_IN_HEIGHT_RANGE
        }
    }
}
