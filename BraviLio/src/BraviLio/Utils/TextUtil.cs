/*
 * Naming helpers for pins and script properties: one finds a free name by adding a counter suffix,
 * the other checks that a name is an identifier.
 */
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
            // No upper bound; the loop ends at the first free candidate, e.g. with "Blob" and
            // "Blob_1" taken it returns "Blob_2".
            for (int i = 1; ; ++i)
            {
                var candidate = $"{name}_{i}";
                if (!exists(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// 名称可作引脚名（也是脚本中的属性名）：非空，以字母或下划线开头，只含字母、数字与下划线
        /// </summary>
        public static bool CheckIfStringIsValid(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            // char.IsLetter accepts any Unicode letter, so names in Chinese or other scripts pass.
            if (!char.IsLetter(name[0]) && name[0] != '_')
                return false;
            foreach (var c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
    }
}
