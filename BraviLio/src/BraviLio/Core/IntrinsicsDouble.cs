/*
 * Double-precision counterpart of Intrinsics with the same four fields, zeroed by the default
 * constructor.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 相机内参（双精度）：焦距 fx、fy，主点 cx、cy（像素）
    /// </summary>
    [Serializable]
    public class IntrinsicsDouble
    {
        public double fx { set; get; }
        public double fy { set; get; }
        public double cx { set; get; }
        public double cy { set; get; }

        public IntrinsicsDouble()
        {
            fx = 0;
            fy = 0;
            cx = 0;
            cy = 0;
        }
        public override string ToString()
        {
            // Uses current-culture formatting, so the text can differ between machines with
            // different culture settings.
            return $"fx: {fx}, fy: {fy}, cx: {cx}, cy: {cy}";
        }
    }
}
