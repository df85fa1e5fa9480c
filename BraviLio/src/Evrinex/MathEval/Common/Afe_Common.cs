/*
 * Type helpers the evaluator uses to classify and convert operand values: a numeric test over the
 * built-in number types, a list test that excludes strings, and culture-aware conversion to
 * decimal and string.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Evrinex.MathEval.Common
{
    //=====================================================================================
    // Conversions shared by the functions, the operators and the expression.
    //=====================================================================================
    public static class Afe_Common
    {
        /// <summary>
        /// Operator associativity.
        /// </summary>
        public enum Assoc
        {
            Left,
            Right
        }

        public static decimal ToDecimal(object value, CultureInfo culture)
        {
            // Convert.ToDecimal throws OverflowException for a double beyond decimal's range, NaN
            // or infinity, and FormatException for unparsable text.
            return Convert.ToDecimal(value, culture);
        }

        public static string ToString(object value, CultureInfo culture)
        {
            // A null conversion result becomes an empty string, so callers never get null.
            return Convert.ToString(value, culture) ?? string.Empty;
        }

        public static bool IsList(object value)
        {
            // A string is an IEnumerable of char, so it is excluded explicitly to stay a scalar.
            return value is IEnumerable && !(value is string);
        }

        public static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort
                || value is int || value is uint || value is long || value is ulong
                || value is float || value is double || value is decimal;
        }
    }
}
