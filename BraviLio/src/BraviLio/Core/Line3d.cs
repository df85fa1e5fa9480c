/*
 * An infinite 3D line stored as a point on it plus a direction vector, with both properties marked
 * as pins in both directions.
 */
using System;

namespace BraviLio.Core
{
    [Serializable]
    public class Line3d
    {
        /// <summary>
        /// 点
        /// </summary>
        [PinType(PinType.Both)]
        public Point3d Point { set; get; }

        /// <summary>
        /// 向量
        /// </summary>
        [PinType(PinType.Both)]
        public Vec3d Vector { set; get; }

        public Line3d(Point3d pt, Vec3d v)
        {
            // New Point3d and Vec3d objects are built from the argument coordinates, so the line
            // does not store the caller's instances.
            Point = new Point3d(pt.X, pt.Y, pt.Z);
            Vector = new Vec3d(v.X, v.Y, v.Z);
        }

        public Line3d()
        {
            Point = new Point3d();
            // The default direction is the unit Z axis (0, 0, 1), so a default line has a non-zero
            // direction.
            Vector = new Vec3d(0, 0, 1);
        }
        public override string ToString()
        {
            return $"Point: {Point}, Vector: {Vector}";
        }
    }
}
