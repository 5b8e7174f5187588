/*
 * Turns a bound value into a double height. A double passes through, a string that parses as a
 * number is converted, and anything else becomes 24, including null, other numeric types and text
 * such as "auto".
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Torbelio.Controls.Base.Converters
{
    public class ControlHeightConverter : IValueConverter
    {
        public static readonly ControlHeightConverter Instance = new();
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            switch (value)
            {
                case double d:
                    return d;
                case string s when double.TryParse(s, out var result):
                    return result;
                default:
                    return 24d;
            }
        }
        
        /// <summary>
        /// Only one-way use is supported, and binding back throws.
        /// </summary>
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
