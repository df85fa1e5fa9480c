/*
 * Shows an element only when the bound value is a non-empty string.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BraviLio.Common.WPF.Resources.Converter
{
    public class ValueToVisibilityConverter : IValueConverter
    {

        /// <summary>
        /// "abc" gives Visible, while "" gives Collapsed; null and non-string values such as the
        /// number 5 fail the string test and also give Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                return (string.IsNullOrEmpty(value.ToString()) ? Visibility.Collapsed : Visibility.Visible);
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Applies the same string test to the value coming back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                return (string.IsNullOrEmpty(value.ToString()) ? Visibility.Collapsed : Visibility.Visible);
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
    }
}
