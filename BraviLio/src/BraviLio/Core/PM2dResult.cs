/*
 * Holds one pattern-match hit as output pins: scale and rotation against the template, the
 * target's rotated rectangle, a score in [0, 1], an anchor point and a fine interpolation
 * coefficient.
 */
using System;

namespace BraviLio.Core
{
    /// <summary>
    /// Scale, Angle, Score and FineCoef start at 0, so an unfilled Scale reads 0 rather than the
    /// identity scale 1 that PMAlignResult uses as its default.
    /// </summary>
    [Serializable]
        public class PM2dResult
        {
            /// <summary>
            /// 目标和模板的缩放比例
            /// </summary>
            [PinType(BraviLio.Core.PinType.OutPut)]
            public double Scale { get; set; }
            /// <summary>
            /// 目标相对模板的旋转角度
            /// </summary>
            [PinType(BraviLio.Core.PinType.OutPut)]
            public double Angle { get; set; }
            /// <summary>
            /// 目标矩形区域
            /// </summary>
            [PinType(BraviLio.Core.PinType.OutPut)]
            public RRect RRect { get; set; } = new RRect();
            /// <summary>
            /// 定位结果的匹配分，范围为[0-1],1为完美匹配
            /// </summary>
            [PinType(BraviLio.Core.PinType.OutPut)]
            public double Score { get; set; }
            /// <summary>
            /// 定位结果的锚点位置：如果缩放等于1，那么锚点就是目标和模板的偏移量
            /// </summary>
            [PinType(BraviLio.Core.PinType.OutPut)]
            public Point2d Anchor { get; set; } = new Point2d(0,0);
            /// <summary>
            /// 目标的插值系数
            /// </summary>
            [PinType(BraviLio.Core.PinType.OutPut)]
            public double FineCoef { get; set; }
        }
}
