/*
 * Wraps a native pattern aligner whose settings are stored on the native object itself. Each
 * property getter and setter passes straight through the handle, so there is no separate update
 * step. The train region, train origin and pose are set first, then CreatePattern builds the
 * pattern from an image, and Transformation reads the resulting pose back as a 3x3 matrix. Compute
 * searches an image; the native side fills a result vector owned by this object, and the results
 * are converted into a new managed list. The aligner handle is deleted once, through Dispose or
 * the finalizer.
 */
namespace BraviLio.App
{
    using System;
    using System.Collections.Generic;
    using BraviLio.Core;
    using BraviLio.Internal;
    using BraviLio.Internal.PInvoke;

    public class PMAlign : IDisposable
    {
        /// <summary>
        /// Native aligner handle used by every property and method.
        /// </summary>
        private IntPtr _ptr;
        /// <summary>
        /// Result vector created once in the constructor and reused by every Compute call; the
        /// native search writes into it through RawPtr.
        /// </summary>
        private VectorOfPMAlignResult _vec;
        private bool disposedValue;

        public PMAlign()
        {
            _ptr = NativeMethods.PMAlign_New1();
            _vec = new VectorOfPMAlignResult();
        }

        // TrainRegionOriginX
        public double TrainRegionOriginX
        {
            // Reads and writes go to the native object at once and no managed copy is kept, so a
            // getter returns whatever the native side stored.
            get { return NativeMethods.PMAlign_getTrainRegionOriginX(_ptr); }
            set { NativeMethods.PMAlign_setTrainRegionOriginX(_ptr, value); }
        }

        // TrainRegionOriginY
        public double TrainRegionOriginY
        {
            get { return NativeMethods.PMAlign_getTrainRegionOriginY(_ptr); }
            set { NativeMethods.PMAlign_setTrainRegionOriginY(_ptr, value); }
        }

        // TrainRegionLengthX
        public double TrainRegionLengthX
        {
            get { return NativeMethods.PMAlign_getTrainRegionLengthX(_ptr); }
            set { NativeMethods.PMAlign_setTrainRegionLengthX(_ptr, value); }
        }

        // TrainRegionLengthY
        public double TrainRegionLengthY
        {
            get { return NativeMethods.PMAlign_getTrainRegionLengthY(_ptr); }
            set { NativeMethods.PMAlign_setTrainRegionLengthY(_ptr, value); }
        }

        // TrainRegionRotation
        public double TrainRegionRotation
        {
            // Rotation of the train region; Test fills it from the angle of a rotated rectangle.
            get { return NativeMethods.PMAlign_getTrainRegionRotation(_ptr); }
            set { NativeMethods.PMAlign_setTrainRegionRotation(_ptr, value); }
        }

        // TrainOriginX
        public double TrainOriginX
        {
            // Train origin, set separately from the train region; Test takes it from a different
            // point than the region's center.
            get { return NativeMethods.PMAlign_getTrainOriginX(_ptr); }
            set { NativeMethods.PMAlign_setTrainOriginX(_ptr, value); }
        }

        // TrainOriginY
        public double TrainOriginY
        {
            get { return NativeMethods.PMAlign_getTrainOriginY(_ptr); }
            set { NativeMethods.PMAlign_setTrainOriginY(_ptr, value); }
        }

        // TrainScaleX
        public double TrainScaleX
        {
            // TrainScaleX, TrainAspect, TrainRotation and TrainSkew together give the trained
            // pattern's pose; Test sets scale and aspect to 1 and skew to 0.
            get { return NativeMethods.PMAlign_getTrainScaleX(_ptr); }
            set { NativeMethods.PMAlign_setTrainScaleX(_ptr, value); }
        }

        // TrainAspect
        public double TrainAspect
        {
            get { return NativeMethods.PMAlign_getTrainAspect(_ptr); }
            set { NativeMethods.PMAlign_setTrainAspect(_ptr, value); }
        }

        // TrainRotation
        public double TrainRotation
        {
            get { return NativeMethods.PMAlign_getTrainRotation(_ptr); }
            set { NativeMethods.PMAlign_setTrainRotation(_ptr, value); }
        }

        // TrainSkew
        public double TrainSkew
        {
            get { return NativeMethods.PMAlign_getTrainSkew(_ptr); }
            set { NativeMethods.PMAlign_setTrainSkew(_ptr, value); }
        }

        // SearchRegion
        public RRect SearchRegion
        {
            get
            {
                // The interop struct is filled by reference and then converted to a managed RRect;
                // the setter converts in the opposite direction.
                VisionRRect value = new VisionRRect();
                NativeMethods.PMAlign_getSearchRegion(_ptr, ref value);
                return value.ToRRect();
            }
            set { NativeMethods.PMAlign_setSearchRegion(_ptr, new VisionRRect(value)); }
        }

        // MinScore
        public double MinScore
        {
            get { return NativeMethods.PMAlign_getMinScore(_ptr); }
            set { NativeMethods.PMAlign_setMinScore(_ptr, value); }
        }

        // MaxNumResult
        public int MaxNumResult
        {
            get { return NativeMethods.PMAlign_getMaxNumResult(_ptr); }
            set { NativeMethods.PMAlign_setMaxNumResult(_ptr, value); }
        }

        // AngleRange
        public double AngleRange
        {
            get { return NativeMethods.PMAlign_getAngleRange(_ptr); }
            set { NativeMethods.PMAlign_setAngleRange(_ptr, value); }
        }

        // MaxOverlap
        public double MaxOverlap
        {
            get { return NativeMethods.PMAlign_getMaxOverlap(_ptr); }
            set { NativeMethods.PMAlign_setMaxOverlap(_ptr, value); }
        }

        // MinMatchedArea
        public double MinMatchedArea
        {
            get { return NativeMethods.PMAlign_getMinMatchedArea(_ptr); }
            set { NativeMethods.PMAlign_setMinMatchedArea(_ptr, value); }
        }

        // SubPixelOptimize
        public bool SubPixelOptimize
        {
            get { return NativeMethods.PMAlign_getSubPixelOptimize(_ptr); }
            set { NativeMethods.PMAlign_setSubPixelOptimize(_ptr, value); }
        }

        // Dir
        public string Dir
        {
            // The string is marshalled to and from the native side on every access.
            get { return NativeMethods.PMAlign_getDir(_ptr); }
            set { NativeMethods.PMAlign_setDir(_ptr, value); }
        }

        // Transformation
        public Mat33f Transformation
        {
            get
            {
                // Read-only; the native side fills the matrix by reference, and Test reads it only
                // after CreatePattern.
                VisionMat33f value = new VisionMat33f();
                NativeMethods.PMAlign_getTransformation(_ptr, ref value);
                return value.ToMat33f();
            }
        }

        // LoadPattern
        public void LoadPattern(string name)
        {
            // No Export
        }

        // SavePattern
        public void SavePattern(string name)
        {
            // No Export
        }

        // CreatePattern
        public void CreatePattern(VisionImage img)
        {
            PcvlError error = new PcvlError();
            // The pattern is built from the image together with the train settings already stored
            // on the native object, which is why those properties must be set first.
            NativeMethods.PMAlign_createPattern(_ptr, img.NativeImage(), ref error);
            if (error.errorCode != 0)
                throw new VisionException(error);
        }

        // Compute
        public List<PMAlignResult> Compute(VisionImage img)
        {
            PcvlError error = new PcvlError();
            // Results are written into the shared _vec rather than returned, and are read back
            // only after the error check passes.
            NativeMethods.PMAlign_compute(_ptr, img.NativeImage(), _vec.RawPtr, ref error);
            if (error.errorCode != 0)
                throw new VisionException(error);

            // The array length sets how many results are returned; zero gives an empty list.
            var result = _vec.ToArray();
            var list = new List<PMAlignResult>();

            for (int i = 0; i < result.Length; i++)
            {
                list.Add(result[i].ToPMAlignResult());
            }
            return list;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only the aligner handle is released here.
                NativeMethods.PMAlign_delete(_ptr);
                disposedValue = true;
            }
        }

        ~PMAlign()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs a full train sequence: it reads an image, describes a rotated train region, sets
        /// the origin and pose, creates the pattern and reads back the transformation.
        /// </summary>
        public void Test()
        {
            
            VisionImage img = new VisionImage();
            Pcvl_IO.ReadImage(img, "C:\\Users\\testuser\\Pictures\\PMAlign\\Src1.bmp");
            
            VisionPoint2d center = new VisionPoint2d(1468, 742);
            VisionSize2d sz = new VisionSize2d(230, 68);
            float oriA = 3.0f;
            // Arguments are passed in the order angle, center, size.
            VisionRRect rec = new VisionRRect(oriA, center, sz);

            // ORIGIN POINT
            VisionPoint2f origin = new VisionPoint2f(1754, 725);

            // ORIGIN ANGLE
            float a = 40 + oriA;

            // SCALE X
            float scaleX = 1;

            //  ASPECT
            float aspect = 1;

            // The region origin properties receive the rectangle's center, and the length
            // properties its full width and height.
            TrainRegionOriginX = rec.center.X;
            TrainRegionOriginY = rec.center.Y;
            TrainRegionLengthX = rec.size.Width;
            TrainRegionLengthY = rec.size.Height;
            TrainRegionRotation = rec.angle;
            TrainOriginX = origin.X;
            TrainOriginY = origin.Y;
            TrainScaleX = scaleX;
            TrainAspect = aspect;
            TrainRotation = a;
            TrainSkew = 0;

            SearchRegion = new RRect(0, new Point2d(-1, -1), new Size2d(-1, -1));

            // Pattern creation comes after every property assignment because it uses the values
            // stored on the native object.
            CreatePattern(img);

            var res = Transformation;
        }
    }
}
