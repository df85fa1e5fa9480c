/*
 * Checks whether text parses as an int or a double using the current culture's number format; null
 * or empty text fails either way.
 */
using System.Globalization;

namespace BraviLio.Tool.UI.Common
{
    /// <summary>
    /// 检查输入文本是否为指定类型的数值
    /// </summary>
    public static class NumberValidationRule
    {
        public static bool IsValidNumber(TextType type, string text)
        {
            switch (type)
            {
                case TextType.Int:
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out _);
                case TextType.Double:
                    // NumberStyles.Float allows a sign, a decimal point and an exponent but no
                    // group separators, so "1,000" is rejected.
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out _);
                default:
                    return false;
            }
        }
    }
}
