/*
 * Copies a native point cloud's points into a HelixToolkit Vector3Collection for 3D display. The
 * collection is cached on the PointCloud and reused until TrickyPointsDataIsDirtied is set again.
 */
using HelixToolkit.SharpDX.Core;
using System.Runtime.InteropServices;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Common.WPF.Core
{
    public static class PointCloudExtension
    {
        private const string DllExtern = "BasaltExtern";

        [DllImport(DllExtern, CallingConvention = CallingConvention.Cdecl)]
        private static extern int point_cloud_point_size(nint pointCloud);

        [DllImport(DllExtern, CallingConvention = CallingConvention.Cdecl)]
        private static extern void point_cloud_get_points(nint pointCloud, [Out] SharpDX.Vector3[] dst);

        public static Vector3Collection HelixPoints(this PointCloud pointCloud)
        {
            if (pointCloud.TrickyPointsData == null || pointCloud.TrickyPointsDataIsDirtied)
            {
                // Cleared before the native read, so a dirty mark set during the copy forces the
                // next call to copy again.
                pointCloud.TrickyPointsDataIsDirtied = false;

                int pt_size = point_cloud_point_size(pointCloud.NativePointCloud());

                if (pt_size > 0)
                {
                    Vector3Collection vecc = new Vector3Collection(pt_size);
                    // Resize gives the list pt_size elements, so its internal array has room for
                    // the native copy.
                    vecc.Resize(pt_size, true);
                    point_cloud_get_points(pointCloud.NativePointCloud(), vecc.GetInternalArray());
                    pointCloud.TrickyPointsData = vecc;
                }
                else
                {
                    // A zero or negative count caches an empty collection and skips the native
                    // copy.
                    pointCloud.TrickyPointsData = new Vector3Collection();
                }
            }

            // Throws if something other than a Vector3Collection was cached.
            return pointCloud.TrickyPointsData as Vector3Collection ?? throw new VisionException(-1, "point cloud type mismatch");
        }
    }
}
