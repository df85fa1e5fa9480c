/*
 * Describes an axis-aligned 3D box by two corner points, and both constructors give the box its
 * own Point3d instances.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 轴对齐包围盒
    /// </summary>
    [Serializable]
    public class BoundingBox3d
    {
        /// <summary>
        /// 最小角点
        /// </summary>
        [PinType(PinType.Both)]
        public Point3d MinBound { set; get; }

        /// <summary>
        /// 最大角点
        /// </summary>
        [PinType(PinType.Both)]
        public Point3d MaxBound { set; get; }

        /// <summary>
        /// Builds new points from the given coordinates, so later edits to the caller's points do
        /// not change the box; the corners are not reordered or checked.
        /// </summary>
        public BoundingBox3d(Point3d minBound, Point3d maxBound)
        {
            MinBound = new Point3d(minBound.X, minBound.Y, minBound.Z);
            MaxBound = new Point3d(maxBound.X, maxBound.Y, maxBound.Z);
        }

        public BoundingBox3d()
        {
            // The default box has both corners at new Point3d(), not null.
            MinBound = new Point3d();
            MaxBound = new Point3d();
        }
        public override string ToString()
        {
            return $"MinBound: {MinBound}, MaxBound: {MaxBound}";
        }
    }
}
