/*
 * An oriented 3D box built from a Pose3d and a Size3d; Volume multiplies the three size components
 * on every read.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 有向包围盒：位姿（盒中心与朝向）、尺寸
    /// </summary>
    [Serializable]
    public class OrientedBoundingBox3d
    {
        /// <summary>
        /// 位姿
        /// </summary>
        [PinType(PinType.Both)]
        public Pose3d Pose { set; get; }

        /// <summary>
        /// 尺寸
        /// </summary>
        [PinType(PinType.Both)]
        public Size3d Size { set; get; }

        /// <summary>
        /// 体积
        /// </summary>
        public double Volume
        {
            // Computed on demand; for example Width 2, Height 3 and Depth 4 give 24. One negative
            // side gives a negative volume, and a null Size throws.
            get { return Size.Width * Size.Height * Size.Depth; }
        }

        public OrientedBoundingBox3d(Pose3d pose, Size3d size)
        {
            // Builds new Pose3d and Size3d objects instead of keeping the arguments.
            Pose = new Pose3d(pose.Euler, pose.Translation);
            Size = new Size3d(size.Width, size.Height, size.Depth);
        }

        public OrientedBoundingBox3d()
        {
            Pose = new Pose3d();
            Size = new Size3d();
        }
        public override string ToString()
        {
            return $"Pose: {Pose}, Size: {Size}";
        }
    }
}
