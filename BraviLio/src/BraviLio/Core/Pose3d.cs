/*
 * A rigid pose made of Euler angles in degrees and a translation in scene units. The constructors
 * build their own vectors. CopyFrom then changes those vectors in place, so it keeps the same
 * Euler and Translation instances.
 */
namespace BraviLio.Core
{
    [Serializable]
    public class Pose3d
    {
        /// <summary>
        /// 欧拉角度(单位度)
        /// </summary>
        [PinType(PinType.Both)]
        public Vec3d Euler { set; get; }

        /// <summary>
        /// 空间偏移(单位为场景坐标单位)
        /// </summary>
        [PinType(PinType.Both)]
        public Vec3d Translation { set; get; }

        public Pose3d(Vec3d euler, Vec3d translation)
        {
            Euler = new Vec3d(euler.X, euler.Y, euler.Z);
            Translation = new Vec3d(translation.X, translation.Y, translation.Z);
        }

        public Pose3d()
        {
            Euler = new Vec3d();
            Translation = new Vec3d();
        }

        /// <summary>
        /// This assigns component by component into the existing vectors rather than replacing
        /// them. Vec3d must therefore be a reference type, and anything holding this pose's Euler
        /// or Translation sees the new values. A null pose throws.
        /// </summary>
        public void CopyFrom(Pose3d pose)
        {
            Euler.X = pose.Euler.X;
            Euler.Y = pose.Euler.Y;
            Euler.Z = pose.Euler.Z;

            Translation.X = pose.Translation.X;
            Translation.Y = pose.Translation.Y;
            Translation.Z = pose.Translation.Z;
        }
        public override string ToString()
        {
            return $"Euler: {Euler}, Translation: {Translation}";
        }
    }
}
