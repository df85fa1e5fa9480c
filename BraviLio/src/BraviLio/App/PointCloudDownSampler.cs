/*
 * Wraps four native downsampling routines, each taking an existing cloud's native handle plus one
 * mode parameter and returning a pointer to a new native cloud. Every method runs the same
 * sequence: create a PcvlError, pass it by reference so the native call can set errorCode, throw
 * VisionException when that code is nonzero, and otherwise wrap the pointer in a new PointCloud.
 * The input cloud is only read through NativePointCloud() and is never reassigned.
 */
using System.Security.AccessControl;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public static class PointCloudDownSampler
    {
        /// <summary>
        /// voxelSize is forwarded unchanged. No managed-side check is done on it here, nor on
        /// everyPoints, samplingRatio or numSamples in the other methods.
        /// </summary>
        public static PointCloud DownSampleWithVoxelMode(PointCloud pointCloud, double voxelSize)
        {
            // A new error struct is made for each call, so only this call's code is checked.
            PcvlError error = new PcvlError();
            var ptr = NativeMethods.DownSampleWithVoxelMode(pointCloud.NativePointCloud(), voxelSize, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            // This line is reached only when errorCode is zero, so a pointer from a failed call is
            // never wrapped.
            return new PointCloud(ptr, false);
        }

        public static PointCloud DownSampleWithUniformMode(PointCloud pointCloud, int everyPoints)
        {
            PcvlError error = new PcvlError();
            var ptr = NativeMethods.DownSampleWithUniformMode(pointCloud.NativePointCloud(), everyPoints, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return new PointCloud(ptr, false);
        }

        public static PointCloud DownSampleWithRandomMode(PointCloud pointCloud, double samplingRatio)
        {
            PcvlError error = new PcvlError();
            var ptr = NativeMethods.DownSampleWithRandomMode(pointCloud.NativePointCloud(), samplingRatio, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return new PointCloud(ptr, false);
        }

        public static PointCloud DownSampleWithFarthestPointMode(PointCloud pointCloud, int numSamples)
        {
            PcvlError error = new PcvlError();
            var ptr = NativeMethods.DownSampleWithFarthestPointMode(pointCloud.NativePointCloud(), numSamples, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return new PointCloud(ptr, false);
        }
    }
}
