/*
 * Declares the 3D geometry functions of the native library: angles, distances and intersections
 * among lines, planes, spheres, cylinders, boxes, segments and points. It also converts between
 * Euler angles and rotation matrices. Every call uses the C calling convention and passes its
 * shapes by value. Angles and distances return a double directly. Intersections return a point,
 * line or circle by value, or an int, and also write a status into a ref bool or ref int, so the
 * returned value comes with a separate flag set by native code.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// Both lines go in by value and the angle comes back as a double. Its unit is defined
        /// natively.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double angleLine3Line3(VisionLine3d line1, VisionLine3d line2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double angleLine3Plane(VisionLine3d line, VisionPlane plane);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double anglePlanePlane(VisionPlane plane1, VisionPlane plane2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distanceLine3Sphere(VisionLine3d src, VisionSphere3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePlaneSphere(VisionPlane src, VisionSphere3d dst);

        /// <summary>
        /// Both box types go in by value like the other shapes. The oriented form further down uses
        /// its own struct, VisionOrientedBoundingBox3d.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dBoundingBox(VisionPoint3d src, VisionBoundingBox3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dCylinder(VisionPoint3d src, VisionCylinder3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dLine3(VisionPoint3d src, VisionLine3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dOrientedBoundingBox(VisionPoint3d src, VisionOrientedBoundingBox3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dPlane(VisionPoint3d src, VisionPlane dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dPoint3d(VisionPoint3d src, VisionPoint3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dSegment3(VisionPoint3d src, VisionLineSegment3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distancePoint3dSphere(VisionPoint3d src, VisionSphere3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distanceSegment3Sphere(VisionLineSegment3d src, VisionSphere3d dst);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double distanceSphereSphere(VisionSphere3d src, VisionSphere3d dst);

        /// <summary>
        /// eulerToRotation and rotationToEuler exchange a VisionVec3d and a VisionMat33d by value.
        /// Which angle order and unit apply is decided by the native code, not by these
        /// declarations.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionMat33d eulerToRotation(VisionVec3d euler);

        /// <summary>
        /// result is a one-byte bool passed by ref, so C# requires it to be assigned before the
        /// call and native code overwrites it. The returned point is a separate value.
        /// intersectionLine3Plane, intersectionPlaneCylinder and intersectionPlanePlane follow the
        /// same pattern.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionPoint3d intersectionLine3Line3(VisionLine3d line1, VisionLine3d line2, [MarshalAs(UnmanagedType.I1)] ref bool result);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionPoint3d intersectionLine3Plane(VisionLine3d line, VisionPlane plane, [MarshalAs(UnmanagedType.I1)] ref bool result);

        /// <summary>
        /// Returns an int and writes two points through ref parameters. Those parameters must be
        /// initialized in C# before the call.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int intersectionLine3Sphere(VisionLine3d line, VisionSphere3d sphere, ref VisionPoint3d intersect1, ref VisionPoint3d intersect2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionCircle3d intersectionPlaneCylinder(VisionPlane plane, VisionCylinder3d cylinder, [MarshalAs(UnmanagedType.I1)] ref bool result);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionLine3d intersectionPlanePlane(VisionPlane plane1, VisionPlane plane2, [MarshalAs(UnmanagedType.I1)] ref bool result);

        /// <summary>
        /// Unlike the bool-flagged intersections above, this one reports its status through a ref
        /// int. The caller has to read it as an integer code alongside the returned circle.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionCircle3d intersectionPlaneSphere(VisionPlane plane, VisionSphere3d sphere, ref int result);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern VisionVec3d rotationToEuler(VisionMat33d rotation);
    }
}
