using System.Globalization;
using System.Windows.Controls;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// 检查输入是否为 [Min, Max] 内的数值
    /// </summary>
    public class RangeValidationRule : ValidationRule
    {
        public double Min { get; set; }

        public double Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return CheckRanges(value as string ?? string.Empty);
        }

        public ValidationResult CheckRanges(string strVal)
        {
            if (!double.TryParse(strVal, out double result))
            {
                return new ValidationResult(false, LanguageManage.GetString("Common_Input_Alert1"));
            }
            if (result < Min || result > Max)
            {
                return new ValidationResult(false, string.Format(LanguageManage.GetString("Common_Input_Alert2"), Min, Max));
            }
            return ValidationResult.ValidResult;
        }
    }
}
