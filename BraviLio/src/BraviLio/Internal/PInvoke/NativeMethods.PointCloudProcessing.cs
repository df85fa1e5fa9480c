/*
 * Declares BasaltExtern processing routines for depth images and point clouds, all using Cdecl.
 * Each takes a ref PcvlError as its last parameter, which lets native code write an error record
 * into the caller's variable. Callers create that variable before the call and inspect it
 * afterwards. Routines that produce a cloud or image return an nint handle, while the fitting
 * routines return a plane, cylinder or sphere struct by value.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Takes an image handle and a region given as an integer rectangle, and returns a handle.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DepthToPointCloud(nint image, VisionRect2i roi, ref PcvlError error);

        /// <summary>
        /// The four down-sampling routines share one shape: an input handle, one tuning value and
        /// the error. Here the tuning value is an int sample count.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DownSampleWithFarthestPointMode(nint pointCloud, int numSamples, ref PcvlError error);

        /// <summary>
        /// The tuning value here is a double ratio rather than a count.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DownSampleWithRandomMode(nint pointCloud, double samplingRatio, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DownSampleWithUniformMode(nint pointCloud, int everyPoints, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint DownSampleWithVoxelMode(nint pointCloud, double voxelSize, ref PcvlError error);

        /// <summary>
        /// maxIter is a C# long, which is always 64 bits, so the native parameter must be a 64-bit
        /// integer too. sd is passed by ref, so native code writes a second result beside the
        /// returned plane.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionPlane ExtractBestPlane(nint pointCloud, long maxIter, ref double sd, ref PcvlError error);

        /// <summary>
        /// RANSAC variants take an error tolerance, an iteration limit and a distance limit. The
        /// RMSE variants below take only the fixed-radius or fixed-normal input.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionCylinder3d ExtractCylinderRANSAC(nint pointCloud, double maxError, long maxIter, double maxDistance, double fixedR, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionCylinder3d ExtractCylinderRMSE(nint pointCloud, double fixedR, ref PcvlError error);

        /// <summary>
        /// Besides the returned plane, this call also reports sd through a ref parameter.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionPlane ExtractPlaneRANSAC(nint pointCloud, VisionVec3f fixedNomal, double maxError, long maxIter, double maxDistance, ref double sd, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionPlane ExtractPlaneRMSE(nint pointCloud, VisionVec3f fixedNormal, ref double sd, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionSphere3d ExtractSphereRANSAC(nint pointCloud, double maxError, long maxIter, double maxDistance, double fixedR, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionSphere3d ExtractSphereRMSE(nint pointCloud, double fixedR, ref PcvlError error);

        /// <summary>
        /// The scale, centre and output size cross as value structs, and a new image handle comes
        /// back.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint PerspectiveToOrthographic(nint image, VisionSize2d scaleXY, VisionPoint2d center, VisionSize2i imageSize, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint RemovePointWithDuplicateMode(nint pointCloud, ref PcvlError error);

        /// <summary>
        /// Each flag is marshalled as a single byte, matching a C++ bool.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint RemovePointWithNonFiniteMode(nint pointCloud, [MarshalAs(UnmanagedType.I1)] bool reomveNaN, [MarshalAs(UnmanagedType.I1)] bool removeInfinite, ref PcvlError error);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint RemovePointWithRadiusOutlierMode(nint pointCloud, int nbPoints, double searchRadius, ref PcvlError error);

        /// <summary>
        /// Returns a handle, just as the other removal modes do.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint RemovePointWithStaticsticalOutlierMode(nint pointCloud, int nbNeighbors, double stdRatio, ref PcvlError error);
    }
}
