/*
 * Checks that the text of a WPF input is a whole number from Min to Max, inclusive. Validate
 * handles empty text and exceptions, and CheckRanges parses the number and tests its range.
 * Failures return localized messages.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.View
{
    public class IPRangeValidationRule : ValidationRule
    {
        private int _min;

        private int _max;

        public int Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public int Max
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// Non-empty text goes to CheckRanges. Empty text skips the try and is judged with
        /// intResult 0, so it passes only when Min &lt;= 0 &lt;= Max. An exception thrown inside
        /// the try, such as from a null value, gives Alert1 with the exception message appended.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int intResult = 0;
            string? strValue = (string)value;

            try
            {
                if (strValue.Length > 0)
                {
                    // Text ending with a dot has every dot removed before parsing, so "192." is
                    // checked as 192.
                    if (strValue.EndsWith("."))
                    {
                        return CheckRanges(strValue.Replace(".", ""));
                    }
                    else
                    {
                        return CheckRanges(strValue);
                    }
                }
            }
            catch (Exception ex)
            {
                return new ValidationResult(false, LanguageManage.GetString("Common_Input_Alert1") + ex.Message);
            }

            if (intResult < Min || intResult > Max)
            {
                return new ValidationResult(false, string.Format(LanguageManage.GetString("Common_Input_Alert2"), Min, Max));
            }
            else
            {
                return ValidationResult.ValidResult;
            }

        }

        /// <summary>
        /// If parsing fails, the result is Alert1. A parsed value outside the inclusive Min..Max
        /// gives Alert2, formatted with Min and Max.
        /// </summary>
        private ValidationResult CheckRanges(string strVal)
        {
            int intResult = 0;
            if (int.TryParse(strVal, out intResult))
            {
                if (intResult < Min || intResult > Max)
                {
                    return new ValidationResult(false, string.Format(LanguageManage.GetString("Common_Input_Alert2"), Min, Max));
                }
                else
                {
                    return ValidationResult.ValidResult;
                }
            }
            else
            {
                return new ValidationResult(false, LanguageManage.GetString("Common_Input_Alert1"));
            }
        }
    }
}
