namespace BraviLio.Core
{
    /// <summary>
    /// 图像像素类型，取值为 OpenCV 的 Mat 类型码（深度位于低 3 位，通道数减一位于其上）
    /// </summary>
    [Serializable]
    public struct ImageType
    {
        private static readonly string[] DepthNames = { "8U", "8S", "16U", "16S", "32S", "32F", "64F", "16F" };

        /// <summary>
        /// Mat 类型码，如 0 = 8UC1，16 = 8UC3，2 = 16UC1
        /// </summary>
        public int Type { get; }

        public ImageType(int type)
        {
            Type = type;
        }

        /// <summary>
        /// 通道数
        /// </summary>
        public int Channels => (Type >> 3) + 1;

        /// <summary>
        /// 深度图为单通道 16 位无符号图像
        /// </summary>
        public bool IsDepthImage()
        {
            return (Type & 7) == 2 && Channels == 1;
        }

        public static explicit operator int(ImageType type)
        {
            return type.Type;
        }
        public override string ToString()
        {
            return $"{DepthNames[Type & 7]}C{Channels}";
        }
    }
}
