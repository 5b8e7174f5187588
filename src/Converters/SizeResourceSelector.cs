using Avalonia.Data.Converters;
using Torbelio.Baselib.Enums.UI;

namespace Torbelio.Controls.Converters;

/// <summary>
/// Picks the icon size and the inner spacing that go with each ControlSize.
/// </summary>
public static class SizeResourceSelector
{
    /// <summary>
    /// Icon edge in pixels: 16, 20 and 24 for small, medium and large.
    /// </summary>
    public static double GetIconSize(ControlSize size) => size switch
    {
        ControlSize.Small => 16,
        ControlSize.Large => 24,
        _ => 20
    };

    /// <summary>
    /// Binds a ControlSize to its icon edge in XAML.
    /// </summary>
    public static readonly IValueConverter IconSizeConverter = new FuncValueConverter<ControlSize, double>(GetIconSize);

    /// <summary>
    /// Spacing around the icon in pixels: 4, 6 and 8 for small, medium and large.
    /// </summary>
    public static double GetSpacing(ControlSize size) => size switch
    {
        ControlSize.Small => 4,
        ControlSize.Large => 8,
        _ => 6
    };
}
