/*
 * Wraps 3D geometry calculations (distances, angles, intersections and rotation/Euler conversions)
 * around native functions. Each method copies its managed arguments into the matching Vision*
 * interop types, calls one NativeMethods entry point, and converts the native result back with a
 * To* method. Intersection methods also return a status that the native call writes through a ref
 * parameter or passes back as its return value. No state is shared between calls, so the methods
 * can be called in any order.
 */
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    /// <summary>
    /// All members are static, and each one maps to exactly one native call.
    /// </summary>
    public static class Measurement3d
    {
        /// <summary>
        /// The managed code adds no checks or post-processing. Whatever double the native function
        /// returns goes straight back to the caller, and the same holds for every distance method
        /// below.
        /// </summary>
        public static double DistancePoint3dPoint3d(Point3d src, Point3d dst)
        {
            return NativeMethods.distancePoint3dPoint3d(new VisionPoint3d(src), new VisionPoint3d(dst));
        }

        public static double DistancePoint3dLine3d(Point3d src, Line3d dst)
        {
            return NativeMethods.distancePoint3dLine3(new VisionPoint3d(src), new VisionLine3d(dst));
        }

        public static double DistancePoint3dLineSegment3d(Point3d src, LineSegment3d dst)
        {
            return NativeMethods.distancePoint3dSegment3(new VisionPoint3d(src), new VisionLineSegment3d(dst));
        }

        public static double DistancePoint3dPlane3d(Point3d src, Plane3d dst)
        {
            return NativeMethods.distancePoint3dPlane(new VisionPoint3d(src), new VisionPlane(dst));
        }

        public static double DistancePoint3dSphere3d(Point3d src, Sphere3d dst)
        {
            return NativeMethods.distancePoint3dSphere(new VisionPoint3d(src), new VisionSphere3d(dst));
        }

        public static double DistanceLine3dSphere3d(Line3d src, Sphere3d dst)
        {
            return NativeMethods.distanceLine3Sphere(new VisionLine3d(src), new VisionSphere3d(dst));
        }

        public static double DistanceSegment3dSphere3d(LineSegment3d src, Sphere3d dst)
        {
            return NativeMethods.distanceSegment3Sphere(new VisionLineSegment3d(src), new VisionSphere3d(dst));
        }

        public static double DistancePlane3dSphere3d(Plane3d src, Sphere3d dst)
        {
            return NativeMethods.distancePlaneSphere(new VisionPlane(src), new VisionSphere3d(dst));
        }

        public static double DistanceSphere3dSphere3d(Sphere3d src, Sphere3d dst)
        {
            return NativeMethods.distanceSphereSphere(new VisionSphere3d(src), new VisionSphere3d(dst));
        }

        public static double DistancePoint3dCylinder3d(Point3d src, Cylinder3d dst)
        {
            return NativeMethods.distancePoint3dCylinder(new VisionPoint3d(src), new VisionCylinder3d(dst));
        }

        public static double DistancePoint3dBoundingBox3d(Point3d src, BoundingBox3d dst)
        {
            return NativeMethods.distancePoint3dBoundingBox(new VisionPoint3d(src), new VisionBoundingBox3d(dst));
        }

        public static double DistancePoint3dOrientedBoundingBox3d(Point3d src, OrientedBoundingBox3d dst)
        {
            return NativeMethods.distancePoint3dOrientedBoundingBox(new VisionPoint3d(src), new VisionOrientedBoundingBox3d(dst));
        }

        // Angle Calculation Methods
        public static double AngleLine3dLine3d(Line3d line1, Line3d line2)
        {
            return NativeMethods.angleLine3Line3(new VisionLine3d(line1), new VisionLine3d(line2));
        }

        public static double AngleLine3Plane3d(Line3d line, Plane3d plane)
        {
            return NativeMethods.angleLine3Plane(new VisionLine3d(line), new VisionPlane(plane));
        }

        public static double AnglePlane3dPlane3d(Plane3d plane1, Plane3d plane2)
        {
            return NativeMethods.anglePlanePlane(new VisionPlane(plane1), new VisionPlane(plane2));
        }

        // Intersect Calculation Methods
        public static (Point3d pt, bool result) IntersectLine3dLine3d(Line3d line1, Line3d line2)
        {
            // The initial false is what callers see unless the native call overwrites it. C#
            // evaluates tuple elements left to right, so the native call runs before result is
            // read. Swapping the tuple order would return this initial value.
            bool result = false;
            return (NativeMethods.intersectionLine3Line3(new VisionLine3d(line1), new VisionLine3d(line2), ref result).ToPoint3d(), result);
        }

        public static (Point3d pt, bool result) IntersectLine3dPlane3d(Line3d line, Plane3d plane)
        {
            // The flag follows the same left-to-right evaluation rule as the line-line case. The
            // point is converted and returned whatever the flag says, so callers should check the
            // flag before using it.
            bool result = false;
            return (NativeMethods.intersectionLine3Plane(new VisionLine3d(line), new VisionPlane(plane), ref result).ToPoint3d(), result);
        }

        public static (Line3d _line, bool result) IntersectPlane3dPlane3d(Plane3d plane1, Plane3d plane2)
        {
            // ToLine3d runs regardless of the flag, so a Line3d is always returned. Its meaning
            // depends on the flag being true.
            bool result = false;
            return (NativeMethods.intersectionPlanePlane(new VisionPlane(plane1), new VisionPlane(plane2), ref result).ToLine3d(), result);
        }

        public static (int result, Point3d pt1, Point3d pt2) IntersectLine3dSphere3d(Line3d line, Sphere3d sphere)
        {
            // These default-constructed outputs are filled by the native call through ref. If it
            // leaves them untouched, the converted defaults are returned.
            VisionPoint3d intersect1 = new VisionPoint3d();
            VisionPoint3d intersect2 = new VisionPoint3d();

            // Unlike the other intersection methods, the status int comes first here and is the
            // native return value. Because it is evaluated first, intersect1 and intersect2 are
            // written before they are converted.
            return (NativeMethods.intersectionLine3Sphere(new VisionLine3d(line), new VisionSphere3d(sphere), ref intersect1, ref intersect2), intersect1.ToPoint3d(), intersect2.ToPoint3d());
        }

        public static (Circle3d _circle, int result) IntersectPlane3dSphere3d(Plane3d plane, Sphere3d sphere)
        {
            // The status is seeded with 2 instead of 0 or false. That value is returned unless the
            // native call writes a different one.
            int result = 2;
            return (NativeMethods.intersectionPlaneSphere(new VisionPlane(plane), new VisionSphere3d(sphere), ref result).ToCircle3d(), result);
        }

        public static (Circle3d _circle, bool result) IntersectPlane3dCylinder3d(Plane3d plane, Cylinder3d cylinder)
        {
            bool result = false;
            // The circle is converted and returned even when the flag is false, so it should only
            // be used after checking the flag.
            return (NativeMethods.intersectionPlaneCylinder(new VisionPlane(plane), new VisionCylinder3d(cylinder), ref result).ToCircle3d(), result);
        }

        /// <summary>
        /// This method and EulerToRotation are paired conversions. Each one passes through the
        /// Vision interop types in both directions.
        /// </summary>
        public static Vec3d RotationToEuler(Mat33d rotation)
        {
            return NativeMethods.rotationToEuler(new VisionMat33d(rotation)).ToVec3d();
        }

        public static Mat33d EulerToRotation(Vec3d euler)
        {
            return NativeMethods.eulerToRotation(new VisionVec3d(euler)).ToMat33d();
        }
    }
}
