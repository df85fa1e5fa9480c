/*
 * Stores five lens distortion coefficients as plain doubles, all zero by default, which means no
 * distortion under the OpenCV model named in the summary.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 畸变系数：径向 k1、k2、k3，切向 p1、p2（与 OpenCV 顺序一致：k1, k2, p1, p2, k3）
    /// </summary>
    [Serializable]
    public class Distcoeffs
    {
        public double k1 { set; get; }
        public double k2 { set; get; }
        public double p1 { set; get; }
        public double p2 { set; get; }
        public double k3 { set; get; }

        public Distcoeffs()
        {
            k1 = 0;
            k2 = 0;
            p1 = 0;
            p2 = 0;
            k3 = 0;
        }
        public override string ToString()
        {
            // Prints the coefficients in declaration order, which follows the OpenCV ordering
            // rather than grouping radial and tangential terms.
            return $"k1: {k1}, k2: {k2}, p1: {p1}, p2: {p2}, k3: {k3}";
        }
    }
}
