/*
 * Converts between WPF Transform3D objects, SharpDX matrices and the Measurement3d Euler and plane
 * types. Each extractor first turns the transform into a SharpDX matrix and decomposes it into
 * scale, rotation and translation, then keeps only the part it returns. The plane helpers work as
 * a set: MakeRotationTransformFromPlane and MakeTranslationTransformFromPlane build the pose of a
 * plane, and MakePlaneFromTransform reads a plane back from such a pose.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;

using System;

using System.Windows.Media.Media3D;

using SharpDX;

using BraviLio.App;
using BraviLio.Core;

using Quaternion = SharpDX.Quaternion;

namespace BraviLio.Common.WPF
{
    public static class TransformUtility
    {
        public static (double X, double Y, double Z) ExtractScaleFromTransform(this Transform3D transform)
        {
            var mat = transform.ToMatrix();

            mat.Decompose(out Vector3 s, out Quaternion q, out Vector3 t);

            // Decompose yields float components, which are widened to double here.
            return (s.X, s.Y, s.Z);
        }


        public static (double X, double Y, double Z) ExtractEulerFromTransfrom(this Transform3D transform)
        {
            var mat = transform.ToMatrix();

            mat.Decompose(out Vector3 s, out Quaternion q, out Vector3 t);

            var r = Matrix.RotationQuaternion(q);

            // Data receives the transpose of the SharpDX rotation block, starting with M11, M21,
            // M31. MakeRotationTransformFromEuler copies Data back with the same index mapping, so
            // the two conversions match.
            var euler = Measurement3d.RotationToEuler(new Mat33d
            {
                Data = {
                    [0] = r.M11, [1] = r.M21, [2] = r.M31, 
                    [3] = r.M12, [4] = r.M22, [5] = r.M32, 
                    [6] = r.M13, [7] = r.M23, [8] = r.M33 }
            });

            return (euler.X, euler.Y, euler.Z);
        }

        public static Matrix ExtractRotationFromTransform(Transform3D transform)
        {
            var mat = transform.ToMatrix();
            mat.Decompose(out Vector3 s, out Quaternion q, out Vector3 t);
            return Matrix.RotationQuaternion(q);
        }

        public static Transform3D MakeRotationTransformFromEuler(double x, double y, double z)
        {
            var m = Measurement3d.EulerToRotation(new Vec3d(x, y, z));

            // Starting from Identity leaves the fourth row and column as for a pure rotation with
            // no translation.
            Matrix mat = Matrix.Identity;
            mat.M11 = (float)m.Data[0];
            mat.M21 = (float)m.Data[1];
            mat.M31 = (float)m.Data[2];
            mat.M12 = (float)m.Data[3];
            mat.M22 = (float)m.Data[4];
            mat.M32 = (float)m.Data[5];
            mat.M13 = (float)m.Data[6];
            mat.M23 = (float)m.Data[7];
            mat.M33 = (float)m.Data[8];

            return new MatrixTransform3D(mat.ToMatrix3D());
        }

        public static Transform3D MakeRotationTransformFromPlane(double A, double B, double C)
        {
            Vector3 p = new Vector3((float)A, (float)B, (float)C);

            p.Normalize();
            Vector3 v1 = p.FindAnyPerpendicular();
            v1.Normalize();
            Vector3 v2 = Vector3.Cross(p, v1);
            v2.Normalize();

            // The rows map x to v2, y to v1 and z to the negated normal. Since v2 = p × v1, it
            // follows that v2 × v1 = -p, so the rows form a right-handed orthonormal basis and the
            // matrix is a proper rotation.
            var mat = new Matrix(v2.X, v2.Y, v2.Z, 0,
                            v1.X, v1.Y, v1.Z, 0,
                            -p.X, -p.Y, -p.Z, 0,
                            0, 0, 0, 1);

            return new MatrixTransform3D(mat.ToMatrix3D());
        }

        public static Transform3D MakeTranslationTransformFromPlane(double A, double B, double C, double D)
        {
            (Point3d point, bool ok) = Measurement3d.IntersectLine3dPlane3d(new Line3d(new Point3d(0, 0, 0), new Vec3d(A, B, C)), new Plane3d(A, B, C, D));

            // The line through the origin along the normal meets the plane at the plane's point
            // nearest the origin, so this translation moves the origin onto the plane.
            return new MatrixTransform3D(Matrix.Translation(new Vector3((float)point.X, (float)point.Y, (float)point.Z)).ToMatrix3D());
        }

        /// <summary>
        /// The plane that a preview placed with the two transforms above shows once it has been
        /// dragged: MakeRotationTransformFromPlane turns z to the negative normal, and the plane
        /// passes through the transform's offset.
        /// </summary>
        public static Plane3d MakePlaneFromTransform(Transform3D transform)
        {
            Matrix3D m = transform.Value;
            Vector3 normal = Vector3.Normalize(new Vector3(-(float)m.M31, -(float)m.M32, -(float)m.M33));
            Vector3 offset = new Vector3((float)m.OffsetX, (float)m.OffsetY, (float)m.OffsetZ);
            // With normal (0,0,1) and offset (0,0,5), D is -5, so the plane coefficients are (0,
            // 0, 1, -5).
            return new Plane3d(normal.X, normal.Y, normal.Z, -Vector3.Dot(normal, offset));
        }
    }
}
