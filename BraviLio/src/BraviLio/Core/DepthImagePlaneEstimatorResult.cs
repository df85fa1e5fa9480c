using System;

namespace BraviLio.Core
{
    /// <summary>
    /// Holds a plane fitted to a depth-image region as output pins: fit error, offset, tilt and
    /// rotation, the normal vector, the Plane3d itself and a count Num.
    /// </summary>
    [Serializable]
    public class DepthImagePlaneEstimatorResult
    {
        /// <summary>
        /// 3维平面拟合图像内区域的均方根误差
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double RMSE { get; set; } = -1;
        /// <summary>
        /// 拟合平面的中心到原点的距离
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double OffSet { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Tilt { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Rotation { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public Vec3d Normal { get; set; } = new Vec3d(0,0,0);
        [PinType(BraviLio.Core.PinType.OutPut)]
        public Plane3d Plane { get; set; } = new Plane3d();
        /// <summary>
        /// Num and RMSE start at -1, a value no count or root-mean-square error can take; Normal
        /// starts as the zero vector.
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Num { get; set; } = -1;
    }
}
