/*
 * Single-precision camera intrinsics fx, fy, cx and cy, all zero until set.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 相机内参（单精度）：焦距 fx、fy，主点 cx、cy（像素）
    /// </summary>
    [Serializable]
    public class Intrinsics
    {
        public float fx { set; get; }
        public float fy { set; get; }
        public float cx { set; get; }
        public float cy { set; get; }

        public Intrinsics()
        {
            fx = 0;
            fy = 0;
            cx = 0;
            cy = 0;
        }
        public override string ToString()
        {
            // Interpolation formats with the current culture, so the decimal separator follows the
            // thread's culture settings.
            return $"fx: {fx}, fy: {fy}, cx: {cx}, cy: {cy}";
        }
    }
}
