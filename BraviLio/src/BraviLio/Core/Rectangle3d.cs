/*
 * A flat rectangle in 3D given by a Pose3d and a Size2d. The constructor builds new Pose3d and
 * Size2d objects from the argument's parts instead of keeping the arguments, and the default uses
 * each type's default constructor.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维矩形：位姿（矩形所在平面的法向为位姿的 Z 方向）、宽高
    /// </summary>
    [Serializable]
    public class Rectangle3d
    {
        /// <summary>
        /// 位姿
        /// </summary>
        [PinType(PinType.Both)]
        public Pose3d Pose { set; get; }

        /// <summary>
        /// 宽高
        /// </summary>
        [PinType(PinType.Both)]
        public Size2d Size { set; get; }

        public Rectangle3d(Pose3d pose, Size2d size)
        {
            Pose = new Pose3d(pose.Euler, pose.Translation);
            Size = new Size2d(size.Width, size.Height);
        }

        public Rectangle3d()
        {
            Pose = new Pose3d();
            Size = new Size2d();
        }
        public override string ToString()
        {
            return $"Pose: {Pose}, Size: {Size}";
        }
    }
}
