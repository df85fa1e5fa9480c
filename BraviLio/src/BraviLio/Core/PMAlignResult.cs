/*
 * Holds one alignment result as output pins: angle, rotated rectangle, a Mat33d pose, score,
 * position and separate X and Y scales.
 */
using System;

namespace BraviLio.Core
{
    [Serializable]
    public class PMAlignResult
    {
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Angle { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public RRect RRect { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public Mat33d Pose { get; set; }
        /// <summary>
        /// Score, X and Y start at -1 and both scales at 1.0; the constructor supplies new RRect
        /// and Pose objects, while Angle starts at 0.
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Score { get; set; } = -1;
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double X { get; set; } = -1;
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Y { get; set; } = -1;
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double ScaleX { get; set; } = 1.0;
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double ScaleY { get; set; } = 1.0;
        public PMAlignResult()
        {
            RRect = new RRect();
            Pose = new Mat33d();
        }
    }
}
