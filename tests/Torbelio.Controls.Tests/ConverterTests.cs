/*
 * Plain unit tests of the value converters, called directly with the invariant culture and no UI.
 * Each test checks the normal result and then the fallback for a value of the wrong type, a null
 * value or a parameter that does not parse.
 */
using System;
using System.Globalization;
using Torbelio.Controls.Base.Converters;
using Xunit;

namespace Torbelio.Controls.Tests;

public class ConverterTests
{
    private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

    [Fact]
    public void AddOffsetAndFormat_ParsesOffsetAndFormat()
    {
        var converter = new AddOffsetAndFormatConverter();

        // The parameter is "offset;format": 4 + 1 = 5, placed into "No. {0}".
        Assert.Equal("No. 5", converter.Convert(4, typeof(string), "1;No. {0}", Culture));
        // An offset that does not parse adds nothing, and the "{}{0}" format still yields the bare
        // "4".
        Assert.Equal("4", converter.Convert(4, typeof(string), "x;{}{0}", Culture));
        // With no parameter at all, the value still gains 1, so 4 becomes "5".
        Assert.Equal("5", converter.Convert(4, typeof(string), null!, Culture));
        // A value that is not a number comes back unchanged, and a null value gives an empty
        // string.
        Assert.Equal("a", converter.Convert("a", typeof(string), "1", Culture));
        Assert.Equal("", converter.Convert(null!, typeof(string), "1", Culture));
    }

    [Fact]
    public void BoolInverse_InvertsBoolsAndMapsOthersToFalse()
    {
        Assert.Equal(false, BoolInverseConverter.Instance.Convert(true, typeof(bool), null!, Culture));
        Assert.Equal(true, BoolInverseConverter.Instance.ConvertBack(false, typeof(bool), null!, Culture));
        // Anything that is not a bool, including null, converts to false.
        Assert.Equal(false, BoolInverseConverter.Instance.Convert(null!, typeof(bool), null!, Culture));
    }

    [Fact]
    public void ControlHeight_PassesDoublesParsesStringsElse24()
    {
        Assert.Equal(12.5, ControlHeightConverter.Instance.Convert(12.5, typeof(double), null, Culture));
        Assert.Equal(30d, ControlHeightConverter.Instance.Convert("30", typeof(double), null, Culture));
        // A string that does not parse falls back to a height of 24.
        Assert.Equal(24d, ControlHeightConverter.Instance.Convert("tall", typeof(double), null, Culture));
    }

    [Fact]
    public void DateTimeToString_FormatsAndParsesBack()
    {
        var converter = new DateTimeToStringConverter();
        var time = new DateTime(2024, 3, 5, 7, 8, 9);

        // Without a parameter, the format is year-month-day and 24-hour time with seconds; a
        // parameter replaces it.
        Assert.Equal("2024-03-05 07:08:09", converter.Convert(time, typeof(string), null!, Culture));
        Assert.Equal("2024/03", converter.Convert(time, typeof(string), "yyyy'/'MM", Culture));
        // A value that is not a DateTime gives an empty string.
        Assert.Equal("", converter.Convert(42, typeof(string), null!, Culture));
        Assert.Equal(time, converter.ConvertBack("2024-03-05 07:08:09", typeof(DateTime), null!, Culture));
        // Text that does not parse converts back to null instead of throwing.
        Assert.Null(converter.ConvertBack("not a date", typeof(DateTime), null!, Culture));
    }

    [Fact]
    public void DecimalToDouble_ConvertsBothWaysElseZero()
    {
        var converter = new DecimalToDoubleConverter();

        Assert.Equal(2.5, converter.Convert(2.5m, typeof(double), null!, Culture));
        // Only a decimal converts; even a numeric string gives 0.0.
        Assert.Equal(0.0, converter.Convert("2.5", typeof(double), null!, Culture));
        Assert.Equal(2.5m, converter.ConvertBack(2.5, typeof(decimal), null!, Culture));
    }
}
