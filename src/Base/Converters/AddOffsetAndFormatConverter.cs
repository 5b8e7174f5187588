/*
 * Adds an offset to an int and formats it for display, with both set by a string parameter written
 * as "offset;format". Binding back is not supported.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Torbelio.Controls.Base.Converters
{
    public class AddOffsetAndFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not int intValue) return value ?? "";

            if (parameter is string paramStr)
            {
                string[] parts = paramStr.Split(';');
                int offset = 0;
                string format = "{0}"; // 默认格式

                // A missing or non-numeric first part leaves the offset at 0, so parameter ";#{0}"
                // with value 7 gives "#7".
                if (parts.Length > 0 && int.TryParse(parts[0], out int o))
                    offset = o;

                if (parts.Length > 1)
                    format = parts[1];

                // 如果 format 是 "{}{0}" 形式，去掉第一个 {}
                if (format.StartsWith("{}"))
                    format = format.Substring(2);

                // With parameter "1;{}Row {0}" and value 4, the leading "{}" is removed and the
                // result is "Row 5".
                int newValue = intValue + offset;

                return string.Format(format, newValue);
            }

            // If the parameter is not a string, the offset is 1 and no format is applied, so 0 is
            // shown as "1".
            return (intValue + 1).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
