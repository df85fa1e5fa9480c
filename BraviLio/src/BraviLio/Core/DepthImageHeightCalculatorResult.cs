/*
 * Holds height statistics for a region of a depth image: mean, median, extremes, low and high tail
 * percentiles, a mean plus scaled deviation, and three pixel counts. Every property is an output
 * pin and starts at 0.
 */
using System;

namespace BraviLio.Core
{
    [Serializable]
    public class DepthImageHeightCalculatorResult
    {
        /// <summary>
        /// 高度平均值
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Mean { get; set; }
        /// <summary>
        /// No property here has a sentinel default, so a 0 from an unfilled result cannot be told
        /// apart from a measured height or count of 0.
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Median { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Minimum { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Maximum { get; set; }
        /// <summary>
        /// 高度值的较低部分百分位值
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double LowTail { get; set; }
        /// <summary>
        /// 高度值的较高部分百分位值
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double HighTail { get; set; }
        /// <summary>
        /// 高度平均值+高度均方根值*因子, 稳定的稳健的统计数据
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double MeanPlusStdDevMult { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int NumRegionBoundingBoxPixels { get; set; }
        /// <summary>
        /// 可用于拟合的有效像素数
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int NumCarePixels { get; set; }
        /// <summary>
        /// 根据高度值过滤后依然可用于拟合的有效像素数
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int NumUsedPixels { get; set; }
    }
}
