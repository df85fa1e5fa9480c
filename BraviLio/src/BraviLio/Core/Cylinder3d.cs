/*
 * Describes a 3D cylinder by pose, radius and height; both constructors give it its own Pose3d,
 * and neither checks the sizes.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维圆柱：位姿（轴沿位姿的 Z 方向）、半径、高
    /// </summary>
    [Serializable]
    public class Cylinder3d
    {
        /// <summary>
        /// 位姿
        /// </summary>
        [PinType(PinType.Both)]
        public Pose3d Pose { set; get; }

        /// <summary>
        /// 半径
        /// </summary>
        [PinType(PinType.Both)]
        public double Radius { set; get; }

        /// <summary>
        /// 高
        /// </summary>
        [PinType(PinType.Both)]
        public double Height { set; get; }

        public Cylinder3d(Pose3d pose, double radius, double height)
        {
            // As in Circle3d, the pose is rebuilt from its Euler and Translation values, so the
            // cylinder holds a different Pose3d instance than the caller.
            Pose = new Pose3d(pose.Euler, pose.Translation);
            Radius = radius;
            Height = height;
        }

        public Cylinder3d()
        {
            Pose = new Pose3d();
            // The default cylinder has zero radius and height, and neither constructor rejects
            // zero or negative sizes.
            Radius = 0;
            Height = 0;
        }
        public override string ToString()
        {
            return $"Pose: {Pose}, Radius: {Radius}, Height: {Height}";
        }
    }
}
