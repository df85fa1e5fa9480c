/*
 * Holds the volume of a depth-image region and its bounding-box extents as a Vec3d, all starting
 * at -1, which no real volume or length takes.
 */
using System;

namespace BraviLio.Core
{
    [Serializable]
    public class DepthImageVolumeCalculatorResult
    {
        /// <summary>
        /// 体积
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Volume { get; set; } = -1.0;
        /// <summary>
        /// 区域的边界体量 长宽高
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public Vec3d BoundingBox { get; set; } = new Vec3d(-1.0,-1.0,-1.0);
    }
}
