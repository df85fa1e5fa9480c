/*
 * A camera extrinsic held as sixteen row-major doubles that starts as the identity matrix.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 相机外参：4x4 齐次变换矩阵，Data 按行存放 16 个元素；默认为单位矩阵
    /// </summary>
    [Serializable]
    public class Extrinsic
    {
        [PinType(PinType.Both)]
        public List<double> Data { set; get; }

        public Extrinsic()
        {
            Data = new List<double>();
            Reset();
        }

        /// <summary>
        /// 重置为单位矩阵
        /// </summary>
        public void Reset()
        {
            // Assigns a fresh list instead of editing the current one, so references taken from
            // Data earlier keep their old values.
            Data = new List<double> { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        }
        public override string ToString()
        {
            return $"[{string.Join(", ", Data)}]";
        }
    }
}
