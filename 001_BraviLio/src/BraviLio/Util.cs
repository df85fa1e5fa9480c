namespace BraviLio
{
    /// <summary>
    /// 公用定义
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 产品名，用作临时目录与文档目录名
        /// </summary>
        public const string ProductName = "BraviLio";
    }
}
