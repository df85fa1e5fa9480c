/*
 * A finite 3D segment held as two end points, each exposed as a pin in both directions; its
 * constructors never store the caller's point instances.
 */
using System;

namespace BraviLio.Core
{
    [Serializable]
    public class LineSegment3d
    {
        /// <summary>
        /// 线段起点
        /// </summary>
        [PinType(PinType.Both)]
        public Point3d StartPoint { set; get; }

        /// <summary>
        /// 线段终点
        /// </summary>
        [PinType(PinType.Both)]
        public Point3d EndPoint { set; get; }

        public LineSegment3d(Point3d pt1, Point3d pt2)
        {
            // Both ends are rebuilt from the coordinates, so later edits to pt1 or pt2 do not move
            // this segment.
            StartPoint = new Point3d(pt1.X, pt1.Y, pt1.Z);
            EndPoint = new Point3d(pt2.X, pt2.Y, pt2.Z);
        }

        public LineSegment3d()
        {
            // Both ends come from the parameterless Point3d constructor.
            StartPoint = new Point3d();
            EndPoint = new Point3d();
        }
        public override string ToString()
        {
            return $"StartPoint: {StartPoint}, EndPoint: {EndPoint}";
        }
    }
}
