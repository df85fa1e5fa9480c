/*
 * Wraps a native caliper tool that measures edges in an image and keeps its native handle for the
 * life of the object. Filter size, thresholds, projection region and expected edge model are
 * stored on the native side through the properties, and they must be set before Compute runs the
 * tool. Compute returns the edge results together with an image and two float sequences produced
 * by the same native run. Dispose or the finalizer frees the handle once.
 */
using BraviLio.Internal.PInvoke;
using BraviLio.Core;
using BraviLio.Internal;

namespace BraviLio.App
{
    public class Caliper : IDisposable
    {
        /// <summary>
        /// Native handle passed to every call and released in Dispose.
        /// </summary>
        IntPtr _ptr;
        VectorOfEdgeResult results;
        public Caliper()
        {
            _ptr = NativeMethods.CaliperTool_New1();
            this.results = new VectorOfEdgeResult();
        }
        void setRect(ref VisionCaliperToolProjectionRegion rect)
        {

            
            rect.region.center.X = 55;
            
        }


        #region members
        public int FilterSize
        {
            get { return NativeMethods.CaliperTool_getFilterSize(_ptr); }
            set { NativeMethods.CaliperTool_setFilterSize(_ptr, value); }
        }
        public double ContrastThreshold
        {
            get { return NativeMethods.CaliperTool_getContrastThreshold(_ptr); }
            set { NativeMethods.CaliperTool_setContrastThreshold(_ptr, value); }
        }
        public double ScoreThreshold
        {
            get { return NativeMethods.CaliperTool_getScoreThreshold(_ptr); }
            set { NativeMethods.CaliperTool_setScoreThreshold(_ptr, value); }
        }

        public CaliperToolProjectionRegion Region
        {
            get
            {

                VisionCaliperToolProjectionRegion returnObj = new VisionCaliperToolProjectionRegion();
                NativeMethods.CaliperTool_getRegion(_ptr, ref returnObj);
                return returnObj.ToCaliperToolProjectionRegion();
            }
            set { NativeMethods.CaliperTool_setRegion(_ptr, new VisionCaliperToolProjectionRegion(value)); }
        }
        public CaliperToolEdgePattern ExpectedEdgeModel
        {
            get
            {
                VisionCaliperToolEdgePattern pattern = new VisionCaliperToolEdgePattern();
                // The native getter both fills pattern through the reference and returns a struct;
                // the returned struct is the one converted.
                VisionCaliperToolEdgePattern obj = NativeMethods.CaliperTool_getExpectedEdgeModel(_ptr, ref pattern);
                return obj.ToCaliperToolEdgePattern();
            }
            set { NativeMethods.CaliperTool_setExpectedEdgeModel(_ptr, new VisionCaliperToolEdgePattern(value)); }
        }

        /// <summary>
        /// Returns a tuple of edge results, the image written by the native run, the score values
        /// and the gaussian values, in that order. Reading ExpectedEdgeModel for the log line makes
        /// an extra native call before the run.
        /// </summary>
        public (List<CaliperToolEdgeResult>, VisionImage, List<float>, List<float>) Compute(VisionImage img)
        {
            Log.LogShow($"cliper.ExpectedEdgeModel.singleEdge::{ExpectedEdgeModel.SingleEdge}", LogLevel.Info,true,false);
            using VectorOfEdgeResult res = new VectorOfEdgeResult();
            // The using declarations free the three native vectors when the method exits, after
            // their contents have been copied into managed arrays and lists.
            IntPtr returnObj;
            returnObj = new IntPtr();
            using VectorOfFloat scoreData = new VectorOfFloat();
            using VectorOfFloat gaussianData = new VectorOfFloat();
            PcvlError err = new PcvlError();
            NativeMethods.CaliperTool_run(_ptr, img.NativeImage(), res.RawPtr,
                ref returnObj, scoreData.RawPtr, gaussianData.RawPtr, ref err);
            // On a non-zero error code nothing is converted and the exception propagates; the
            // using vectors are still disposed.
            if (err.errorCode != 0)
                throw new VisionException(err);
            // Example: if the run finds two edges, tmpAry has length 2 and results holds two
            // converted entries; a run that finds no edges gives an empty list.
            var tmpAry = res.ToArray();
            int count = tmpAry.Length;
            List<CaliperToolEdgeResult> results = new List<CaliperToolEdgeResult>();
            for (int i = 0; i < count; i++)
            {
                results.Add(tmpAry[i].ToCaliperToolEdgeResult());
            }


            // The returned image is a copy of the one the native run wrote into returnObj, which is
            // then deleted.
            VisionImage image = new VisionImage(returnObj, true);
            NativeMethods.image_delete(returnObj);

            List<float> scoreFloat = new List<float>(scoreData.ToArray());
            List<float> gaussianFloat = new List<float>(gaussianData.ToArray());
            return (results, image, scoreFloat, gaussianFloat);
        }

        #endregion

        #region IDisposable
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.CaliperTool_delete(_ptr);
                if (disposing)
                    results?.Dispose();
                disposedValue = true;
            }
        }
        ~Caliper()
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
