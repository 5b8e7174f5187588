/*
 * Casts decimal values to double for controls and casts doubles back to decimal. A value of the
 * wrong type, null included, becomes zero instead of failing.
 */
using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace Torbelio.Controls.Base.Converters
{
    public class DecimalToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is decimal d ? (double)d : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double d ? (decimal)d : 0m;
        }
    }
}
