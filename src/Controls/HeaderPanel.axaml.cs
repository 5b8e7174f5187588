/*
 * An item list with a header, exposing styled properties for the header's text, font, colors and
 * alignment and for the spacing between items. The class only declares these values and their
 * defaults and has no layout or render code of its own, so any visible effect comes from the
 * styles or template that read them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace Torbelio.Controls.Controls;

/// <summary>
/// 表头面板控件
/// </summary>
public class HeaderPanel : ItemsControl {

    /// <summary>
    /// 标头文本
    /// </summary>
    public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

    /// <summary>
    /// 元素间距
    /// </summary>
    public double Spacing { get => GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }

    /// <summary>
    /// 标头字体大小
    /// </summary>
    public double HeaderFontSize { get => GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }

    /// <summary>
    /// 标头字体粗细
    /// </summary>
    public FontWeight HeaderFontWeight { get => GetValue(HeaderFontWeightProperty); set => SetValue(HeaderFontWeightProperty, value); }

    /// <summary>
    /// 标头字体颜色
    /// </summary>
    public IBrush? HeaderForeground { get => GetValue(HeaderForegroundProperty); set => SetValue(HeaderForegroundProperty, value); }

    /// <summary>
    /// 标题背景颜色
    /// </summary>
    public IBrush? HeaderBackground { get => GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }

    /// <summary>
    /// 标头水平对齐方式（默认居中）
    /// </summary>
    public HorizontalAlignment? HeaderHorizontalAlignment { get => GetValue(HeaderHorizontalAlignmentProperty); set => SetValue(HeaderHorizontalAlignmentProperty, value); }

    /// <summary>
    /// Typed as object with no default, so the header starts as null and can hold text or any other
    /// content.
    /// </summary>
    public static readonly StyledProperty<object> HeaderProperty =
        AvaloniaProperty.Register<HeaderPanel, object>(nameof(Header));

    /// <summary>
    /// Defaults to 5 device-independent units, like other Avalonia lengths.
    /// </summary>
    public static readonly StyledProperty<double> SpacingProperty =
        AvaloniaProperty.Register<HeaderPanel, double>(nameof(Spacing), 5);

    public static readonly StyledProperty<double> HeaderFontSizeProperty =
        AvaloniaProperty.Register<HeaderPanel, double>(nameof(HeaderFontSize), 14);

    public static readonly StyledProperty<FontWeight> HeaderFontWeightProperty =
        AvaloniaProperty.Register<HeaderPanel, FontWeight>(nameof(HeaderFontWeight), FontWeight.SemiBold);

    /// <summary>
    /// The default brush is built once, when the property is registered, so every HeaderPanel
    /// without its own value shares that same brush instance; its color is parsed from a hex
    /// string.
    /// </summary>
    public static readonly StyledProperty<IBrush?> HeaderForegroundProperty =
        AvaloniaProperty.Register<HeaderPanel, IBrush?>(nameof(HeaderForeground),
            new SolidColorBrush(Color.Parse("#333"))!);

    /// <summary>
    /// Works like the foreground: one shared default brush, parsed from a hex string, used until a
    /// style or local value replaces it.
    /// </summary>
    public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
        AvaloniaProperty.Register<HeaderPanel, IBrush?>(nameof(HeaderBackground),
            new SolidColorBrush(Color.Parse("#F5F5F5"))!);

    /// <summary>
    /// Defaults to Center; the wrapper reads it through a nullable type, but the value stored here
    /// is a plain alignment.
    /// </summary>
    public static readonly StyledProperty<HorizontalAlignment> HeaderHorizontalAlignmentProperty =
            AvaloniaProperty.Register<HeaderPanel, HorizontalAlignment>(
                nameof(HeaderHorizontalAlignment), HorizontalAlignment.Center);
}
