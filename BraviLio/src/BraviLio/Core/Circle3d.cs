/*
 * Describes a 3D circle by a pose and a radius; the constructor rebuilds the pose instead of
 * keeping the instance the caller passed in.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维圆：位姿（圆所在平面的法向为位姿的 Z 方向）、半径
    /// </summary>
    [Serializable]
    public class Circle3d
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

        public Circle3d(Pose3d pose, double radius)
        {
            // Only Euler and Translation are read from the given pose, and the new Pose3d is built
            // from those two values alone.
            Pose = new Pose3d(pose.Euler, pose.Translation);
            Radius = radius;
        }

        public Circle3d()
        {
            Pose = new Pose3d();
            Radius = 0;
        }
        public override string ToString()
        {
            return $"Pose: {Pose}, Radius: {Radius}";
        }
    }
}
