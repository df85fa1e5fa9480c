/*
 * Fits spheres, cylinders and planes to a point cloud by passing its native handle and fitting
 * parameters to native routines. The native result is then turned into the managed Sphere3d,
 * Cylinder3d or Plane3d type. Each method creates a PcvlError and lets the native call fill it by
 * reference. It throws VisionException on a nonzero errorCode before any conversion runs. Each
 * shape has one entry point taking only a fixed radius or normal, and one that also takes
 * maxError, maxIter and maxDistance. The plane methods also pass sd by reference.
 */
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    public static class PointCloudExtractor
    {
        /// <summary>
        /// fixedR goes straight to the native fit; the managed code does not check its sign or
        /// range.
        /// </summary>
        public static Sphere3d ExtractSphereRMSE(PointCloud pointCloud, double fixedR)
        {
            PcvlError error = new PcvlError();
            var result = NativeMethods.ExtractSphereRMSE(pointCloud.NativePointCloud(), fixedR, ref error);
            if (error.errorCode != 0)
            {
                throw new Core.VisionException(error);
            }
            // Conversion runs only after the error check passes, so a failed fit never yields a
            // Sphere3d.
            return result.ToSphere3d();
        }

        public static Sphere3d ExtractSphereRANSAC(PointCloud pointCloud, double maxError, long maxIter, double maxDistance, double fixedR)
        {
            PcvlError error = new PcvlError();
            var result = NativeMethods.ExtractSphereRANSAC(pointCloud.NativePointCloud(), maxError, maxIter, maxDistance, fixedR, ref error);
            if (error.errorCode != 0)
            {
                throw new Core.VisionException(error);
            }
            return result.ToSphere3d();
        }

        public static Cylinder3d ExtractCylinderRMSE(PointCloud pointCloud, double fixedR)
        {
            PcvlError error = new PcvlError();
            var result = NativeMethods.ExtractCylinderRMSE(pointCloud.NativePointCloud(), fixedR, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return result.toCylinder3d();
        }

        public static Cylinder3d ExtractCylinderRANSAC(PointCloud pointCloud, double maxError, long maxIter, double maxDistance, double fixedR)
        {
            PcvlError error = new PcvlError();
            var result = NativeMethods.ExtractCylinderRANSAC(pointCloud.NativePointCloud(), maxError, maxIter, maxDistance, fixedR, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return result.toCylinder3d();
        }

        /// <summary>
        /// sd goes by reference straight into the native call. The caller's incoming value is
        /// handed in, and anything the call writes back is visible to the caller alongside the
        /// returned plane.
        /// </summary>
        public static Plane3d ExtractPlaneRMSE(PointCloud pointCloud, Vec3f fixedNormal, ref double sd)
        {
            PcvlError error = new PcvlError();
            // The managed Vec3f is wrapped in a VisionVec3f to match the native signature.
            var result = NativeMethods.ExtractPlaneRMSE(pointCloud.NativePointCloud(), new VisionVec3f(fixedNormal), ref sd, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return result.ToPlane3d();
        }

        public static Plane3d ExtractPlaneRANSAC(PointCloud pointCloud, Vec3f fixedNomal, double maxError, long maxIter, double maxDistance, ref double sd)
        {
            PcvlError error = new PcvlError();
            var result = NativeMethods.ExtractPlaneRANSAC(pointCloud.NativePointCloud(), new VisionVec3f(fixedNomal), maxError, maxIter, maxDistance, ref sd, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return result.ToPlane3d();
        }

        /// <summary>
        /// Unlike the other plane methods, this one takes no fixed normal or distance thresholds;
        /// only maxIter and sd are forwarded.
        /// </summary>
        public static Plane3d ExtractBestPlane(PointCloud pointCloud, long maxIter, ref double sd)
        {
            PcvlError error = new PcvlError();
            var result = NativeMethods.ExtractBestPlane(pointCloud.NativePointCloud(), maxIter,ref sd, ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return result.ToPlane3d();
        }
    }
}
