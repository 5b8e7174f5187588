/*
 * Negates a bool in both directions, so a property can bind two-way to its inverse. Any non-bool
 * value, null included, becomes false.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Torbelio.Controls.Base.Converters;

public class BoolInverseConverter : IValueConverter
{
    public static readonly BoolInverseConverter Instance = new();
    
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool b ? !b : false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool b ? !b : false;
    }
}
