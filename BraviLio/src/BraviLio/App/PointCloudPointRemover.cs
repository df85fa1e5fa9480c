/*
 * Wraps four native point-removal filters, each returning a new native cloud built from an input
 * cloud's native handle. Every one reports failure through a PcvlError filled by reference and
 * throws VisionException when its errorCode is nonzero.
 */
using BraviLio.Internal.PInvoke;
using BraviLio.Core;
using BraviLio.Internal;

namespace BraviLio.App
{
    public static class PointCloudPointRemover
    {
        /// <summary>
        /// Takes no parameters beyond the cloud. The returned pointer is wrapped only after the
        /// error check passes.
        /// </summary>
        public static PointCloud RemovePointWithDuplicateMode(PointCloud pointCloud)
        {
            PcvlError error = new PcvlError();
            var ptr = NativeMethods.RemovePointWithDuplicateMode(pointCloud.NativePointCloud(), ref error);
            if (error.errorCode != 0)
            {
                throw new Core.VisionException(error);
            }
            return new PointCloud(ptr, false);
        }

        public static PointCloud RemovePointWithNonFiniteMode(PointCloud pointCloud, bool reomveNaN, bool removeInfinite)
        {
            PcvlError error = new PcvlError();
            // Here the returned pointer is wrapped in a PointCloud before errorCode is read, so
            // the wrapper exists even on the failing path. Only the throw keeps it from being
            // returned. The two flags are forwarded unchanged.
            var pc = new PointCloud(NativeMethods.RemovePointWithNonFiniteMode(pointCloud.NativePointCloud(), reomveNaN, removeInfinite, ref error), false);
            if (error.errorCode != 0)
            {
                throw new Core.VisionException(error);
            }
            return pc;
        }

        public static PointCloud RemovePointWithRadiusOutlierMode(PointCloud pointCloud, int nbPoints, double searchRadius)
        {
            PcvlError error = new PcvlError();
            // nbPoints and searchRadius are forwarded without managed-side validation, with the
            // same wrap-then-check order as above.
            var pc = new PointCloud(NativeMethods.RemovePointWithRadiusOutlierMode(pointCloud.NativePointCloud(), nbPoints, searchRadius, ref error), false);
            if (error.errorCode != 0)
            {
                throw new Core.VisionException(error);
            }
            return pc;
        }

        public static PointCloud RemovePointWithStaticsticalOutlierMode(PointCloud pointCloud, int nbNeighbors, double stdRatio)
        {
            PcvlError error = new PcvlError();
            var pc = new PointCloud(NativeMethods.RemovePointWithStaticsticalOutlierMode(pointCloud.NativePointCloud(), nbNeighbors, stdRatio, ref error), false);
            if (error.errorCode != 0)
            {
                throw new Core.VisionException(error);
            }
            return pc;
        }
    }
}
