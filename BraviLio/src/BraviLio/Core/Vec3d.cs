/*
 * Double 3D vector with settable components, zero by default; as a class, code that reads a Vec3d
 * held by another object and changes X, Y or Z changes that object's value too.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 三维向量（双精度）；Pose3d 通过属性改写其分量，故为引用类型
    /// </summary>
    [Serializable]
    public class Vec3d
    {
        [PinType(PinType.Both)]
        public double X { set; get; }

        [PinType(PinType.Both)]
        public double Y { set; get; }

        [PinType(PinType.Both)]
        public double Z { set; get; }

        public Vec3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vec3d()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        public override string ToString()
        {
            return $"({X}, {Y}, {Z})";
        }
    }
}
