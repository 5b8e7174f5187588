/*
 * Formats a DateTime for display, using the parameter as the format string or a default pattern
 * when the parameter is not a string, and parses text back.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Torbelio.Controls.Base.Converters
{
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-DateTime input, null included, is shown as an empty string.
            if (value is not DateTime dt) return "";
            var format = parameter as string ?? "yyyy-MM-dd HH:mm:ss";
            return dt.ToString(format);
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DateTime.TryParse(value?.ToString(), out var dt))
                return dt;
            // Null or unparsable text gives null rather than throwing.
            return null;
        }
    }
}
