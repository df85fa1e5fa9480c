namespace BraviLio.Utils
{
    public static class TextUtil
    {
        /// <summary>
        /// 返回不与已有名称重复的名称：name 已存在时依次尝试 name_1、name_2 ...
        /// </summary>
        public static string NextUniqueName(string name, Func<string, bool> exists)
        {
            if (!exists(name))
                return name;
            for (int i = 1; ; ++i)
            {
                var candidate = $"{name}_{i}";
                if (!exists(candidate))
                    return candidate;
            }
        }
    }
}
