/*
 * One input point for the line-fitting tool: its sequence number and its X and Y coordinates.
 */
namespace BraviLio.Tool.UI.Common
{
    /// <summary>
    /// 拟合工具的一个输入点：序号与坐标
    /// </summary>
    public class FitLineToolSetInfo
    {
        public int ID { get; set; }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
