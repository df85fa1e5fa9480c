/*
 * A 3x3 double matrix kept as a row-major list; the default is all zeros, and IsIdentityMat tests
 * for the identity.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 3x3 矩阵（双精度），Data 按行存放 9 个元素
    /// </summary>
    [Serializable]
    public class Mat33d
    {
        [PinType(PinType.Both)]
        public List<double> Data { set; get; }

        /// <summary>
        /// 单位矩阵（每次取得一个新对象）
        /// </summary>
        public static Mat33d IdentityMat
        {
            get { return new Mat33d(new List<double> { 1, 0, 0, 0, 1, 0, 0, 0, 1 }); }
        }

        public Mat33d(List<double> data)
        {
            Data = new List<double>(data);
        }

        public Mat33d()
        {
            Data = new List<double>(new double[9]);
        }

        /// <summary>
        /// 是否为单位矩阵
        /// </summary>
        public bool IsIdentityMat()
        {
            // A null list or any count other than nine returns false instead of throwing.
            if (Data == null || Data.Count != 9)
                return false;
            for (int i = 0; i < 9; i++)
            {
                // Diagonal entries are at indices 0, 4 and 8, where i % 4 == 0; for example i = 4
                // must be 1.0 and i = 3 must be 0.0. The comparison is exact, so 0.9999999 fails.
                if (Data[i] != (i % 4 == 0 ? 1.0 : 0.0))
                    return false;
            }
            return true;
        }
        public override string ToString()
        {
            return $"[{string.Join(", ", Data)}]";
        }
    }
}
