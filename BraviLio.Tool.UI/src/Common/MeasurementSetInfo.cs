/*
 * One Blob filter condition: the measurement's number and name, the filter mode as an index, and
 * integer minimum and maximum bounds.
 */
namespace BraviLio.Tool.UI.Common
{
    /// <summary>
    /// Blob 的一个测量过滤条件：测量项序号与名称、过滤方式及范围
    /// </summary>
    public class MeasurementSetInfo
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public int TypeIndex { get; set; }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }
    }
}
