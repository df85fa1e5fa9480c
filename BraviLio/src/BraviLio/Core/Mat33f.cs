/*
 * Single-precision 3x3 row-major matrix; the default is nine zeros.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 3x3 矩阵（单精度），Data 按行存放 9 个元素
    /// </summary>
    [Serializable]
    public class Mat33f
    {
        [PinType(PinType.Both)]
        public List<float> Data { set; get; }

        public Mat33f(List<float> data)
        {
            // Copying means later changes to the passed list do not reach this matrix.
            Data = new List<float>(data);
        }

        public Mat33f()
        {
            Data = new List<float>(new float[9]);
        }
        public override string ToString()
        {
            return $"[{string.Join(", ", Data)}]";
        }
    }
}
