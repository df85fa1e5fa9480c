/*
 * A 4x4 row-major double matrix whose list constructor copies its input.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 4x4 矩阵（双精度），Data 按行存放 16 个元素；默认为单位矩阵（图像的默认外参即不变换）
    /// </summary>
    [Serializable]
    public class Mat44d
    {
        [PinType(PinType.Both)]
        public List<double> Data { set; get; }

        public Mat44d(List<double> data)
        {
            Data = new List<double>(data);
        }

        public Mat44d()
        {
            // The ones sit at indices 0, 5, 10 and 15, the diagonal of a row-major 4x4.
            Data = new List<double> { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        }
        public override string ToString()
        {
            return $"[{string.Join(", ", Data)}]";
        }
    }
}
