/*
 * Declares the native point-cloud functions of the BasaltExtern library, all called with the Cdecl
 * convention. A point cloud lives on the native side and is reached only through an nint handle.
 * Constructors return a handle, the other calls take it as their first argument, and
 * point_cloud_delete releases it. Boxes, points, vectors and matrices are passed by value, so each
 * struct's managed layout must match its native one field for field.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Both arguments are point-cloud handles, and the result also comes back as a handle.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint point_cloud_append(nint pointCloudPtr, nint pointCloudPtr2);

        /// <summary>
        /// The box is returned by value, so there is nothing to free afterwards.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionBoundingBox3d point_cloud_boundingbox(nint pointCloudPtr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int point_cloud_color_size(nint pointCloudPtr);

        /// <summary>
        /// MarshalAs I1 sends invert as one byte, the size of a C++ bool, instead of the default
        /// four-byte Win32 BOOL.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint point_cloud_crop_with_boundingbox(nint pointCloudPtr, VisionBoundingBox3d box, [MarshalAs(UnmanagedType.I1)] bool invert);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint point_cloud_crop_with_oriented_boundingbox(nint pointCloudPtr, VisionOrientedBoundingBox3d box, [MarshalAs(UnmanagedType.I1)] bool invert);

        /// <summary>
        /// Releases the native cloud, after which the handle must not be used or deleted again.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_delete(nint pointCloudPtr);

        /// <summary>
        /// No length is passed, so the array must already hold at least point_cloud_color_size
        /// elements. [In, Out] makes the native writes visible in the managed array.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_get_colors(nint pointCloudPtr, [In, Out] VisionColor3b[] colors);

        /// <summary>
        /// Same contract as the colour read, with the array sized from point_cloud_point_size.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_get_points(nint pointCloudPtr, [In, Out] VisionPoint3f[] points);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint point_cloud_new1();

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint point_cloud_new2(nint pointCloud);

        /// <summary>
        /// Each array goes with its own count. A null colors array reaches native code as a null
        /// pointer.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint point_cloud_new3(VisionPoint3f[] points, int length, VisionColor3b[]? colors, int length2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionOrientedBoundingBox3d point_cloud_oriented_boundingbox(nint pointCloudPtr, VisionVec3d constraintPlaneNormal);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int point_cloud_point_size(nint pointCloudPtr);

        /// <summary>
        /// Returns nothing, so no new handle is created. The matrix and centre are copied across by
        /// value.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_rotate(nint pointCloudPtr, VisionMat33d rotation, VisionPoint3f center);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_scale(nint pointCloudPtr, double scale, VisionPoint3f center);

        /// <summary>
        /// The second argument is a native image handle, not a cloud.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_set_bgr_colors(nint pointCloudPtr, nint nativeImage);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void point_cloud_translate(nint pointCloudPtr, VisionVec3f translate);
    }
}
